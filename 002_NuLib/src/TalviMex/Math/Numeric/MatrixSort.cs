using System;

namespace TalviMex.Math.Numeric {
	class MatrixSort {
		public enum TypeSort { RowSort, ColSort, VectorSort }
		TypeSort typeSort;
		int index; // индекс сортируемого столбца или строки матрицы (если сотруется вектор индекс не определен)
		int[] stepList;
		int amountStep; // количество сортируемых отрезков в матрице
		public MatrixSort(TypeSort type, int ind) {
			typeSort = type;
			index = ind;
		}
		/// <summary>
		/// получение размерности сортировки
		/// </summary>
		/// <param name="matrix">матрица, из которой будет произведена сортировка</param>
		/// <returns></returns>
		int GetSizeMatrix(ref TNumber[, ] matrix) {
			switch(typeSort) {
				case TypeSort.VectorSort:
					// A vector is read down column 0 when it has more than one row, and along row
					// 0 otherwise.
					if(matrix.GetLength(0) > 1)
						return matrix.GetLength(0);
					return matrix.GetLength(1);
				case TypeSort.RowSort:
					return matrix.GetLength(1);
				case TypeSort.ColSort:
					return matrix.GetLength(0);
			}
			// Any other enum value gives size 0, so nothing is sorted.
			return 0;
		}
		/// <summary>
		/// инициализация шагов сортировки
		/// </summary>
		/// <param name="size">размер сортируемой матрицы</param>
		void Init(int size) {
			// The array holds size/3+1 slots, which is enough for the gaps this loop stores.
			stepList = new int[size / 3 + 1];
			amountStep = 0;
			do {
				// Gaps follow (3^(k+1)-1)/2: 1, 4, 13, 40, and so on. For size 100 the loop stores
				// 1, 4, 13, 40 and stops because 3*40 > 100.
				stepList[amountStep] = (int)((System.Math.Pow(3, amountStep + 1) - 1) / 2);
				amountStep++;
			} while (3 * stepList[amountStep - 1] <= size);
			// The last stored gap failed the loop test, so amountStep ends on the largest gap
			// whose triple still fits in size.
			amountStep--;
		}
		/// <summary>
		/// получение элемента матрицы по заданному индексу
		/// </summary>
		/// <param name="matrix">матрица</param>
		/// <param name="ind">индекс элемента</param>
		/// <returns></returns>
		TNumber GetElem(TNumber[, ] matrix, int ind) {
			switch(typeSort) {
				case TypeSort.VectorSort:
					if(matrix.GetLength(0) > 1)
						return matrix[ind, 0];
					return matrix[0, ind];
				case TypeSort.RowSort:
					return matrix[index, ind];
				case TypeSort.ColSort:
					return matrix[ind, index];
			}
			return 0.0;
		}
		/// <summary>
		/// переставить элементы местами
		/// </summary>
		/// <param name="matrix">матрица</param>
		/// <param name="ind1">индекс первого элемента</param>
		/// <param name="ind2">индекс второго элемента</param>
		void ChangeElem(ref TNumber[, ] matrix, int ind1, int ind2) {
			switch(typeSort) {
				case TypeSort.VectorSort:
					if(matrix.GetLength(0) > 1) {
						TNumber temp = matrix[ind1, 0];
						matrix[ind1, 0] = matrix[ind2, 0];
						matrix[ind2, 0] = temp;
					}
					else{
						TNumber temp = matrix[0, ind1];
						matrix[0, ind1] = matrix[0, ind2];
						matrix[0, ind2] = temp;
					}
					break;
				case TypeSort.RowSort:
					// A row sort swaps whole columns, so the other rows move with the sorted row
					// and each matrix column stays together.
					for(int i = 0; i < matrix.GetLength(0); i ++) {
						TNumber temp = matrix[i, ind1];
						matrix[i, ind1] = matrix[i, ind2];
						matrix[i, ind2] = temp;
					}
					break;
				case TypeSort.ColSort:
					// A column sort swaps whole rows for the same reason.
					for(int j = 0; j < matrix.GetLength(1); j++) {
						TNumber temp = matrix[ind1, j];
						matrix[ind1, j] = matrix[ind2, j];
						matrix[ind2, j] = temp;
					}
					break;
			}
		}
		/// <summary>
		/// процесс сортировки
		/// </summary>
		/// <param name="matrix">матрица</param>
		void StartSort(ref TNumber[, ] matrix) {
			// инициализация шагов сортировки
			int sizeSort = GetSizeMatrix(ref matrix);
			Init(sizeSort);
			// циклы сортировки
			for(int k = amountStep; k >= 0; k --) {
				// шаг сортировки
				int stepSort = stepList[k];
				bool end;
				// The pass repeats over the same chain until no swap happens, and the final gap of
				// 1 leaves the whole range in ascending order.
				do {
					// сравнение элементов и замена их по возрастанию
					end = true;
					int i = stepSort;
					// Only every stepSort-th element starting at 0 is compared, so with a gap of 4
					// the positions 0, 4, 8 and so on form one chain.
					while(i < sizeSort) {
						if(GetElem(matrix, i - stepSort) > GetElem(matrix, i)) {
							ChangeElem(ref matrix, i - stepSort, i);
							end = false;
						}
						i += stepSort;
					}
				} while(!end);
			}
		}
		/// <summary>
		/// сортировка матрицы
		/// </summary>
		/// <param name="matrix">матрица</param>
		/// <param name="type">тип сортировки</param>
		/// <param name="ind">номер столбца или строки, который или которую необходимо отсортировать</param>
		public static void Sort(ref TNumber[, ] matrix, TypeSort type, int ind) {
			// A new sorter is built on each call, so the gap table from one sort never carries
			// over to the next.
			MatrixSort ms = new MatrixSort(type, ind);
			ms.StartSort(ref matrix);
		}
	}
}
