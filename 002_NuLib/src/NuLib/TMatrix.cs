using System;
using torronex;
namespace NuLib
{
	/// <summary>
	/// TMatrix - matrix of numbers, unit[row,col] counted from 0.
	/// A scalar becomes a 1x1 matrix, and a 1x1 operand of an operator acts as a scalar on every
	/// element of the other operand.
	/// </summary>
	public class TMatrix
	{
		public TNumber[,] unit;									// elements

		// Constructors
		public TMatrix(TNumber[,] unit)							// keeps the array given
		{
			this.unit = unit;
		}
		public TMatrix(TComplex[,] unit)						// copies the elements already set
		{
			this.unit = new TNumber[unit.GetLength(0),unit.GetLength(1)];
			for(int r=0; r<unit.GetLength(0); r++)
				for(int c=0; c<unit.GetLength(1); c++)
					if((object)unit[r,c] != null)
						this.unit[r,c] = unit[r,c];
		}
		public TMatrix(TDouble value) : this(new TNumber[,]{{(TNumber)value}}) {}
		public TMatrix(TDrob value) : this(new TNumber[,]{{(TNumber)value}}) {}
		public TMatrix(TInfinity value) : this(new TNumber[,]{{(TNumber)value}}) {}
		public TMatrix(TComplex value) : this(new TNumber[,]{{(TNumber)value}}) {}
		public TMatrix(TMatrix value)							// copies the array, sharing the elements
		{
			this.unit = (TNumber[,])value.unit.Clone();
		}
		// Methods
		public override bool Equals(object obj)
		{
			return base.Equals (obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
		int Rows { get { return unit.GetLength(0); } }
		int Cols { get { return unit.GetLength(1); } }
		// Element i of the elements taken row by row
		TNumber Item(int i)
		{
			return unit[i/Cols,i%Cols];
		}
		// Matrix to a whole power; a negative power uses the inverse
		public TNumber Power(TNumber value)
		{
			if(!(value.obj is TDouble) || Math.Round(value.ToDouble())!=value.ToDouble())
				throw new SSException(Error.IncorrectArg);
			if(Rows!=Cols)
				throw new SSException(Error.MatrixMustBeSquare);
			TMatrix result	= new TDouble(Rows).Identity();
			TMatrix factor	= value.ToDouble()<0 ? Inverse() : this;
			// Squaring: the bits of the power pick the factors M, M^2, M^4, ...
			for(double n=Math.Abs(value.ToDouble()); n>=1; n=Math.Floor(n/2))
			{
				if(n%2==1)
					result	= (TMatrix)(result*factor);
				factor		= (TMatrix)(factor*factor);
			}
			return result;
		}
		// Vector product of two vectors of 3 elements
		public TMatrix VMultiplication(TMatrix value)
		{
			if(unit.Length!=3 || value.unit.Length!=3)
				throw new SSException(Error.CrossProductCanNotBeCalculated);
			TMatrix tmp	= new TMatrix(new TNumber[3,1]);
			for(int i=0; i<3; i++)
				tmp.unit[i,0]	= Item((i+1)%3)*value.Item((i+2)%3)-Item((i+2)%3)*value.Item((i+1)%3);
			return tmp;
		}
		// Linear interpolation at x between the points (vx[i], vy[i]); vx ascends, and past
		// either end the end segment is extended
		public TNumber Linterp(double[] vx, double[] vy, double x)
		{
			int k	= 0;
			while(k<vx.Length-2 && x>vx[k+1])
				k++;
			return (TNumber)(vy[k]+(vy[k+1]-vy[k])*(x-vx[k])/(vx[k+1]-vx[k]));
		}
		// Natural cubic spline through the points (second derivative 0 at both ends)
		public TNumber Cinterp(double[] vx, double[] vy, double x)
		{
			int n		= vx.Length;
			double[] m	= new double[n];						// second derivatives
			double[] u	= new double[n];
			for(int i=1; i<n-1; i++)
			{
				double s	= (vx[i]-vx[i-1])/(vx[i+1]-vx[i-1]);
				double p	= s*m[i-1]+2;
				m[i]		= (s-1)/p;
				u[i]		= (6*((vy[i+1]-vy[i])/(vx[i+1]-vx[i])-(vy[i]-vy[i-1])/(vx[i]-vx[i-1]))/(vx[i+1]-vx[i-1])-s*u[i-1])/p;
			}
			m[n-1]		= 0;
			for(int i=n-2; i>=0; i--)
				m[i]	= m[i]*m[i+1]+u[i];
			int k		= 0;
			while(k<n-2 && x>vx[k+1])
				k++;
			double h	= vx[k+1]-vx[k];
			double a	= (vx[k+1]-x)/h;
			double b	= (x-vx[k])/h;
			return (TNumber)(a*vy[k]+b*vy[k+1]+((a*a*a-a)*m[k]+(b*b*b-b)*m[k+1])*h*h/6);
		}
		// Aitken's scheme: the value at x of the polynomial through all the points
		public TNumber Ainterp(double[] vx, double[] vy, double x)
		{
			double[] p	= (double[])vy.Clone();
			for(int k=1; k<p.Length; k++)
				for(int i=p.Length-1; i>=k; i--)
					p[i]	= ((x-vx[i-k])*p[i]-(x-vx[i])*p[i-1])/(vx[i]-vx[i-k]);
			return (TNumber)p[p.Length-1];
		}
		// Rows in reverse order; a single row reverses its elements
		public TMatrix Reverse()
		{
			TMatrix tmp	= new TMatrix(new TNumber[Rows,Cols]);
			for(int r=0; r<Rows; r++)
				for(int c=0; c<Cols; c++)
					tmp.unit[r,c]	= Rows==1 ? unit[0,Cols-1-c] : unit[Rows-1-r,c];
			return tmp;
		}
		// Ascending vector
		public TMatrix Sort()
		{
			TMatrix tmp	= new TMatrix(this);
			MatrixSort.Sort(ref tmp.unit,MatrixSort.TypeSort.VectorSort,0);
			return tmp;
		}
		// Columns in the order that sorts row "row" (from 0)
		public TMatrix RSort(int row)
		{
			TMatrix tmp	= new TMatrix(this);
			MatrixSort.Sort(ref tmp.unit,MatrixSort.TypeSort.RowSort,row);
			return tmp;
		}
		// Rows in the order that sorts column "col" (from 0)
		public TMatrix CSort(int col)
		{
			TMatrix tmp	= new TMatrix(this);
			MatrixSort.Sort(ref tmp.unit,MatrixSort.TypeSort.ColSort,col);
			return tmp;
		}
		// Largest sum of the moduli of a row
		public TNumber NormI()
		{
			TNumber max	= (TNumber)0;
			for(int r=0; r<Rows; r++)
			{
				TNumber sum	= (TNumber)0;
				for(int c=0; c<Cols; c++)
					sum		= sum+unit[r,c].Abs();
				if(sum>max)
					max		= sum;
			}
			return max;
		}
		// Largest sum of the moduli of a column
		public TNumber Norm1()
		{
			return Transpose().NormI();
		}
		// Euclidean (Frobenius) norm: root of the sum of the squared moduli
		public TNumber NormE()
		{
			TNumber sum	= (TNumber)0;
			for(int i=0; i<unit.Length; i++)
				sum		= sum+Item(i).Abs()*Item(i).Abs();
			return sum.Power((TNumber)new TDrob(1,2));
		}
		public TNumber Max()
		{
			TNumber max	= Item(0);
			for(int i=1; i<unit.Length; i++)
				if(Item(i)>max)
					max	= Item(i);
			return max;
		}
		public TNumber Min()
		{
			TNumber min	= Item(0);
			for(int i=1; i<unit.Length; i++)
				if(Item(i)<min)
					min	= Item(i);
			return min;
		}
		// Real parts of the elements
		public TMatrix Re()
		{
			TMatrix tmp	= new TMatrix(new TNumber[Rows,Cols]);
			for(int i=0; i<unit.Length; i++)
				tmp.unit[i/Cols,i%Cols]	= Item(i).Re();
			return tmp;
		}
		// Imaginary parts of the elements
		public TMatrix Im()
		{
			TMatrix tmp	= new TMatrix(new TNumber[Rows,Cols]);
			for(int i=0; i<unit.Length; i++)
				tmp.unit[i/Cols,i%Cols]	= Item(i).Im();
			return tmp;
		}
		public TMatrix Transpose()
		{
			TMatrix tmp	= new TMatrix(new TNumber[Cols,Rows]);
			for(int r=0; r<Rows; r++)
				for(int c=0; c<Cols; c++)
					tmp.unit[c,r]	= unit[r,c];
			return tmp;
		}
		// Sum of the diagonal
		public TNumber Trace()
		{
			if(Rows!=Cols)
				throw new SSException(Error.MatrixMustBeSquare);
			TNumber sum	= (TNumber)0;
			for(int i=0; i<Rows; i++)
				sum		= sum+unit[i,i];
			return sum;
		}
		/// <summary>
		/// Gauss-Jordan elimination in place over the first cols columns, each pivot the largest
		/// in modulus of its column. Every pivot row is divided by its pivot and the column is
		/// cleared below it, or above and below when full is set. Returns the rank; det gets the
		/// product of the pivots with the sign of the row swaps, 0 when a column has no pivot.
		/// </summary>
		static int Eliminate(TNumber[,] m, int cols, bool full, out TNumber det)
		{
			int rank	= 0;
			det			= (TNumber)1;
			for(int c=0; c<cols && rank<m.GetLength(0); c++)
			{
				int p	= rank;
				for(int r=rank+1; r<m.GetLength(0); r++)
					if(m[r,c].Abs().ToDouble()>m[p,c].Abs().ToDouble())
						p	= r;
				if(m[p,c]==(TNumber)0)
				{
					det	= (TNumber)0;
					continue;
				}
				if(p!=rank)
				{
					for(int k=0; k<m.GetLength(1); k++)
					{
						TNumber tmp	= m[p,k];
						m[p,k]		= m[rank,k];
						m[rank,k]	= tmp;
					}
					det	= (TNumber)0-det;
				}
				TNumber pivot	= m[rank,c];
				det				= det*pivot;
				for(int k=0; k<m.GetLength(1); k++)
					m[rank,k]	= m[rank,k]/pivot;
				for(int r=full ? 0 : rank+1; r<m.GetLength(0); r++)
					if(r!=rank)
					{
						TNumber f	= m[r,c];
						for(int k=0; k<m.GetLength(1); k++)
							m[r,k]	= m[r,k]-f*m[rank,k];
					}
				rank++;
			}
			return rank;
		}
		public TNumber Rank()
		{
			TNumber det;
			return (TNumber)Eliminate(new TMatrix(this).unit,Cols,false,out det);
		}
		public TNumber Determinant()
		{
			if(Rows!=Cols)
				throw new SSException(Error.MatrixMustBeSquare);
			TNumber det;
			Eliminate(new TMatrix(this).unit,Cols,false,out det);
			return det;
		}
		// Inverse by Gauss-Jordan on [M | E]
		TMatrix Inverse()
		{
			if(Rows!=Cols)
				throw new SSException(Error.MatrixMustBeSquare);
			TMatrix tmp	= Augment(new TMatrix[]{new TDouble(Rows).Identity()},2*Cols);
			TNumber det;
			if(Eliminate(tmp.unit,Cols,true,out det)<Rows)
				throw new SSException(Error.NOINVERSE);
			return tmp.Submatrix(0,Rows-1,Cols,2*Cols-1);
		}
		// Row "row" (from 1) as a row
		public TMatrix Row(int row)
		{
			if(row<1 || row>Rows)
				throw new SSException(Error.NoElementByIndex);
			return Submatrix(row-1,row-1,0,Cols-1);
		}
		// Column "col" (from 1) as a column
		public TMatrix Col(int col)
		{
			if(col<1 || col>Cols)
				throw new SSException(Error.NoElementByIndex);
			return Submatrix(0,Rows-1,col-1,col-1);
		}
		// Number of elements
		public TNumber Length()
		{
			return (TNumber)unit.Length;
		}
		// Element (row,col), both from 1
		public TNumber El(int row, int col)
		{
			if(row<1 || row>Rows || col<1 || col>Cols)
				throw new SSException(Error.NoElementByIndex);
			return unit[row-1,col-1];
		}
		// The matrix without row "row" and column "col" (from 1)
		public TMatrix VMinor(int row, int col)
		{
			if(row<1 || row>Rows || col<1 || col>Cols)
				throw new SSException(Error.NoElementByIndex);
			TMatrix tmp	= new TMatrix(new TNumber[Rows-1,Cols-1]);
			for(int r=0; r<Rows-1; r++)
				for(int c=0; c<Cols-1; c++)
					tmp.unit[r,c]	= unit[r<row-1 ? r : r+1,c<col-1 ? c : c+1];
			return tmp;
		}
		// Minor: the determinant of VMinor
		public TNumber Minor(int row, int col)
		{
			return VMinor(row,col).Determinant();
		}
		// Cofactor: the minor with the sign (-1)^(row+col)
		public TNumber Alg(int row, int col)
		{
			return (row+col)%2==0 ? Minor(row,col) : (TNumber)0-Minor(row,col);
		}
		// A vector gives the square matrix with it on the diagonal, a matrix its diagonal as a column
		public TMatrix Diag()
		{
			TMatrix tmp;
			if(Rows==1 || Cols==1)
			{
				tmp	= new TDouble(unit.Length).Matrix(unit.Length);
				for(int i=0; i<unit.Length; i++)
					tmp.unit[i,i]	= Item(i);
				return tmp;
			}
			tmp	= new TMatrix(new TNumber[Math.Min(Rows,Cols),1]);
			for(int i=0; i<tmp.unit.Length; i++)
				tmp.unit[i,0]	= unit[i,i];
			return tmp;
		}
		/// <summary>
		/// Roots of the polynomial whose coefficients stand in the vector, highest power first as
		/// in TNumber.Polyroots2, of any degree: Durand-Kerner iterations in complex doubles, each
		/// part of a root rounded to 12 decimals. The roots come back as a column.
		/// </summary>
		public TMatrix PolyRoots()
		{
			if(Rows!=1 && Cols!=1)
				throw new SSException(Error.NotVector);
			int first	= 0;
			while(first<unit.Length-1 && Item(first)==(TNumber)0)
				first++;
			int n		= unit.Length-1-first;					// degree
			if(n<1)
				throw new SSException(Error.InvalidArgument);
			System.Numerics.Complex[] a	= new System.Numerics.Complex[n+1];
			for(int i=0; i<=n; i++)
			{
				TComplex tmp	= (TComplex)Item(first+i);
				a[i]			= new System.Numerics.Complex(tmp.Re.ToDouble(),tmp.Im.ToDouble());
			}
			System.Numerics.Complex[] z	= new System.Numerics.Complex[n];
			for(int i=0; i<n; i++)
				z[i]	= System.Numerics.Complex.Pow(new System.Numerics.Complex(0.4,0.9),i);
			for(int t=0; t<1000; t++)
			{
				double change	= 0;
				for(int i=0; i<n; i++)
				{
					System.Numerics.Complex p	= a[0];
					System.Numerics.Complex q	= a[0];
					for(int k=1; k<=n; k++)
						p	= p*z[i]+a[k];
					for(int k=0; k<n; k++)
						if(k!=i)
							q	= q*(z[i]-z[k]);
					System.Numerics.Complex d	= p/q;
					z[i]	-= d;
					change	= Math.Max(change,d.Magnitude);
				}
				if(change<1e-15)
					break;
			}
			TMatrix res	= new TMatrix(new TNumber[n,1]);
			for(int i=0; i<n; i++)
				res.unit[i,0]	= new TNumber(new TComplex(Math.Round(z[i].Real,12),Math.Round(z[i].Imaginary,12)));
			return res;
		}
		// This matrix with the others below it; rows is the total of the rows
		public TMatrix Stack(TMatrix[] value, int rows)
		{
			TMatrix tmp	= new TMatrix(new TNumber[rows,Cols]);
			int start	= 0;
			for(int m=-1; m<value.Length; m++)
			{
				TMatrix part	= m<0 ? this : value[m];
				for(int r=0; r<part.Rows; r++)
					for(int c=0; c<Cols; c++)
						tmp.unit[start+r,c]	= part.unit[r,c];
				start			+= part.Rows;
			}
			return tmp;
		}
		// This matrix with the others right of it; cols is the total of the columns
		public TMatrix Augment(TMatrix[] value, int cols)
		{
			TMatrix tmp	= new TMatrix(new TNumber[Rows,cols]);
			int start	= 0;
			for(int m=-1; m<value.Length; m++)
			{
				TMatrix part	= m<0 ? this : value[m];
				for(int r=0; r<Rows; r++)
					for(int c=0; c<part.Cols; c++)
						tmp.unit[r,start+c]	= part.unit[r,c];
				start			+= part.Cols;
			}
			return tmp;
		}
		// Rows r0..r1 and columns c0..c1, all from 0 and included
		public TMatrix Submatrix(int r0, int r1, int c0, int c1)
		{
			if(r0<0 || c0<0 || r1>=Rows || c1>=Cols || r0>r1 || c0>c1)
				throw new SSException(Error.NoElementByIndex);
			TMatrix tmp	= new TMatrix(new TNumber[r1-r0+1,c1-c0+1]);
			for(int r=r0; r<=r1; r++)
				for(int c=c0; c<=c1; c++)
					tmp.unit[r-r0,c-c0]	= unit[r,c];
			return tmp;
		}
		// TMatrix to double: only a 1x1 matrix has one value
		public double ToDouble()
		{
			if(unit.Length==1)
				return unit[0,0].ToDouble();
			return Double.NaN;
		}
		// TMatrix to EquImage[]
		public EquImage[] ToEI()
		{
			return new String2ArrayOfEquImage().Convert(this.ToString());
		}
		// The elements row by row, then the numbers of rows and columns, as mat(1;2;3;4;2;2)
		public override string ToString()
		{
			string tmp	= torronex.Function.Mat + "(";
			for(int i=0; i<unit.Length; i++)
				tmp		+= Item(i).ToString() + LangSelection.fun;
			return tmp + Rows + LangSelection.fun + Cols + ")";
		}
		// Conversions
		// TDouble, TDrob, TInfinity, TComplex and TNumber -> TMatrix
		public static implicit operator TMatrix(TDouble value)
		{
			return new TMatrix(value);
		}
		public static implicit operator TMatrix(TDrob value)
		{
			return new TMatrix(value);
		}
		public static implicit operator TMatrix(TInfinity value)
		{
			return new TMatrix(value);
		}
		public static implicit operator TMatrix(TComplex value)
		{
			return new TMatrix(value);
		}
		// Explicit, since TNumber converts implicitly to TMatrix's operands as well
		public static explicit operator TMatrix(TNumber value)
		{
			if(value.obj is TMatrix)
				return (TMatrix)value.obj;
			if(value.obj is TDouble || value.obj is TDrob || value.obj is TInfinity || value.obj is TComplex)
				return new TMatrix(new TNumber[,]{{value}});
			throw new SSException(Error.Unk_Unit_impl_op);
		}
		/// <summary>
		/// Element by element for + - * /, a 1x1 operand standing for each element.
		/// </summary>
		static TMatrix Elementwise(TMatrix c1, TMatrix c2, char op)
		{
			TMatrix size	= c1.unit.Length==1 ? c2 : c1;
			if(c1.unit.Length!=1 && c2.unit.Length!=1 && (c1.Rows!=c2.Rows || c1.Cols!=c2.Cols))
				throw new SSException(Error.MatricesDoNotMatch);
			TMatrix tmp		= new TMatrix(new TNumber[size.Rows,size.Cols]);
			for(int r=0; r<size.Rows; r++)
				for(int c=0; c<size.Cols; c++)
				{
					TNumber a	= c1.unit.Length==1 ? c1.unit[0,0] : c1.unit[r,c];
					TNumber b	= c2.unit.Length==1 ? c2.unit[0,0] : c2.unit[r,c];
					tmp.unit[r,c]	= op=='+' ? a+b : op=='-' ? a-b : op=='*' ? a*b : a/b;
				}
			return tmp;
		}
		// Arithmetic operators
		public static TNumber operator +(TMatrix c1, TMatrix c2)
		{
			return Elementwise(c1,c2,'+');
		}
		public static TNumber operator -(TMatrix c1, TMatrix c2)
		{
			return Elementwise(c1,c2,'-');
		}
		public static TNumber operator *(TMatrix c1, TMatrix c2)
		{
			// A scalar scales; otherwise the matrix product, row by column.
			if(c1.unit.Length==1 || c2.unit.Length==1)
				return Elementwise(c1,c2,'*');
			if(c1.Cols!=c2.Rows)
				throw new SSException(Error.NumberOfRowsOrColumnsDoNotMatch);
			TMatrix tmp	= new TMatrix(new TNumber[c1.Rows,c2.Cols]);
			for(int r=0; r<c1.Rows; r++)
				for(int c=0; c<c2.Cols; c++)
				{
					tmp.unit[r,c]	= (TNumber)0;
					for(int k=0; k<c1.Cols; k++)
						tmp.unit[r,c]	= tmp.unit[r,c]+c1.unit[r,k]*c2.unit[k,c];
				}
			return tmp;
		}
		public static TNumber operator /(TMatrix c1, TMatrix c2)
		{
			// Division by a matrix is the product with its inverse, so 1/M is the inverse.
			if(c2.unit.Length==1)
				return Elementwise(c1,c2,'/');
			return c1*c2.Inverse();
		}
		// Comparison operators
		public static bool operator ==(TMatrix c1, TMatrix c2)
		{
			// Equal sizes and equal elements.
			if(c1.Rows!=c2.Rows || c1.Cols!=c2.Cols)
				return false;
			for(int i=0; i<c1.unit.Length; i++)
				if(c1.Item(i)!=c2.Item(i))
					return false;
			return true;
		}
		public static bool operator !=(TMatrix c1, TMatrix c2)
		{
			return !(c1 == c2);
		}
	}
}
