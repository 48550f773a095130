/*
 * Sorts a TNumber matrix in place, ascending by one row, one column, or a single-row or
 * single-column vector, moving whole columns or rows so they stay together. Sort builds an
 * instance that holds the mode and index, and StartSort drives the work. GetSizeMatrix picks the
 * length to sort and Init fills the gap sequence. Passes then read keys through GetElem and
 * exchange positions through ChangeElem. The gap list and its count are per-instance state that
 * Init sets before the passes read them.
 */
using System;

namespace NuLib
{
    class MatrixSort
    {
        public enum TypeSort
        {
            RowSort=0,
            ColSort=1,
            VectorSort=2
        };
        /// <summary>
        /// Mode fixed at construction and read by every switch-based helper; index is not read in
        /// VectorSort.
        /// </summary>
        TypeSort typeSort;
        int index;
        /// <summary>
        /// Gaps 1, 4, 13, 40 and so on, from (3^(k+1)-1)/2; amountStep ends as the index of the
        /// largest gap used.
        /// </summary>
        int[] stepList;
        int amountStep;
        public MatrixSort(TypeSort type, int ind)
        {
            typeSort = type;
            index = ind;
        }

        /// <summary>
        /// For a vector, the row count is used when there is more than one row; otherwise, as for a
        /// single row or a 1x1 matrix, the column count is used.
        /// </summary>
        int GetSizeMatrix(ref TNumber[ , ] matrix)
        {
            switch (typeSort)
            {
                case TypeSort.VectorSort:
                    {
                        if (matrix.GetLength(0) > 1)
                            return matrix.GetLength(0);
                        else
                            return matrix.GetLength(1);
                    }
                case TypeSort.RowSort:
                    return matrix.GetLength(1);
                case TypeSort.ColSort:
                    return matrix.GetLength(0);
            }
            return 0;
        }

        void Init(int size)
        {
            stepList = new int[size / 3 + 1];
            amountStep = 0;
            do
            {
                stepList[amountStep] = (int)((Math.Pow(3, amountStep + 1) - 1) / 2);
                amountStep++;
            }
            while (3 * stepList[amountStep - 1] <= size);
            // Tracing size 10: gaps 1 and 4 are computed, and since 3*4=12 exceeds 10 the loop
            // ends with amountStep 2. The decrement leaves 1, so the passes use gaps 4 then 1.
            amountStep--;
        }

        /// <summary>
        /// Reads the key at position ind: along row index for RowSort, down column index for
        /// ColSort.
        /// </summary>
        TNumber GetElem(TNumber[,] matrix, int ind)
        {
            switch (typeSort)
            {
                case TypeSort.VectorSort:
                    {
                        if (matrix.GetLength(0) > 1)
                            return matrix[ind, 0];
                        else
                            return matrix[0, ind];
                    }
                case TypeSort.RowSort:
                    return matrix[index, ind];
                case TypeSort.ColSort:
                    return matrix[ind, index];
            }
            return 0;
        }
        /// <summary>
        /// For RowSort this exchanges two entire columns, and for ColSort two entire rows, so each
        /// record keeps its values while the key line is reordered.
        /// </summary>
        void ChangeElem(ref TNumber[, ] matrix, int ind1, int ind2)
        {
            switch (typeSort)
            {
                case TypeSort.VectorSort:
                    {
                        if (matrix.GetLength(0) > 1)
                        {
                            TNumber tmp = matrix[ind1, 0];
                            matrix[ind1, 0] = matrix[ind2, 0];
                            matrix[ind2, 0] = tmp;
                            return;
                        }
                        else
                        {
                            TNumber tmp = matrix[0, ind1];
                            matrix[0, ind1] = matrix[0, ind2];
                            matrix[0, ind2] = tmp;
                            return;
                        }
                    }
                case TypeSort.RowSort:
                    {
                        for (int i = 0; i < matrix.GetLength(0); i++)
                        {
                            TNumber tmp = matrix[i, ind1];
                            matrix[i, ind1] = matrix[i, ind2];
                            matrix[i, ind2] = tmp;
                        }
                        return;
                    }
                case TypeSort.ColSort:
                    {
                        for (int i = 0; i < matrix.GetLength(1); i++)
                        {
                            TNumber tmp = matrix[ind1, i];
                            matrix[ind1, i] = matrix[ind2, i];
                            matrix[ind2, i] = tmp;
                        }
                        return;
                    }
            }
        }
        void StartSort(ref TNumber[, ] matrix)
        {
            int size = GetSizeMatrix(ref matrix);
            Init(size);
            // Gaps are taken from the largest down to 1.
            for (int k = amountStep; k >= 0; k--)
            {
                int step = stepList[k];
                while (true)
                {
                    bool noSwap = true;
                    // Compares pairs step apart at positions 0, step, 2*step and so on, swapping
                    // any out-of-order pair. The while loop repeats passes until one makes no
                    // swap.
                    for (int i = step; i < size; i += step)
                        if (GetElem(matrix, i - step) > GetElem(matrix, i))
                        {
                            ChangeElem(ref matrix, i - step, i);
                            noSwap = false;
                        }
                    // With step 1 this is a bubble sort run until no swap occurs, so the final
                    // order is ascending by TNumber's > operator.
                    if (noSwap)
                        break;
                }
            }
        }
        /// <summary>
        /// ind selects the key row or column and is ignored for VectorSort; the array is reordered
        /// in place.
        /// </summary>
        public static void Sort(ref TNumber[, ] matrix, TypeSort type, int ind)
        {
            MatrixSort s = new MatrixSort(type, ind);
            s.StartSort(ref matrix);
        }
    }
}
