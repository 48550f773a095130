/*
 * Matrix arithmetic over expression items. A matrix keeps its cells row-major in its child list,
 * followed by the row count and then the column count as the last two children. Its sign sits in
 * the negative flag, not in the cells. The operators combine cells with the item operators and put
 * the sign on the result, and division and negative powers go through the inverse. Inverse, rank,
 * determinant, minors and cofactors all run through Make, a fraction-free Gaussian elimination
 * that leaves scalar results in the det and rank fields for the public wrappers to read, so each
 * call overwrites the previous results.
 */
using System;
using torronex;

namespace SyLib
{
    public class MMatrix : MItem
    {
        /// <summary>
        /// The dimensions live in the last two children, so cell indexes run from 0 to Rows*Cols-1.
        /// </summary>
        public int Rows
        {
            get { return this[Items.Count - 2].ToNumber(); }
        }
        public int Cols
        {
            get { return this[Items.Count - 1].ToNumber(); }
        }
        /// <summary>
        /// Indexing is row-major and zero-based: in a 2x3 matrix, [1,2] is cell 2 + 1*3 = 5.
        /// </summary>
        public MItem this[int row, int col]
        {
            get { return this[col + row * Cols]; }
            set { this[col + row * Cols] = value; }
        }
        /// <summary>
        /// These fields hold the results of the last Make call. detrev collects the row-scaling and
        /// row-swap factors of the elimination, det the determinant, minor or cofactor, and rank
        /// the rank; Make resets all three to 1 first.
        /// </summary>
        private MItem detrev, det;
        private int rank;
        public MMatrix(MItem item)
        {
            this.text = item.Text;
            this.type = item.Type;
            this.origin = item.Origin;
            this.negative = item.Negative;
            this.Inverse = item.Inverse;
            // The child list is copied through ToArray, so each cell is rebuilt and the new matrix
            // does not share cells with item.
            items = new MItemList(item.Items.ToArray());
        }
        public MMatrix(bool Negative, bool Inverse, int Rows, int Cols)
        {
            this.text = LangSelection.Functions[Function.matrix];

            this.type = MItemType.Function;
            this.origin = MItemOrigin.Undefined;
            this.negative = Negative;
            this.Inverse = Inverse;
            // The list has Rows*Cols cell slots plus two for the dimensions; the cells are left
            // unset for the caller to fill.
            this.items = new MItemList(Rows * Cols + 2);
            this.items[Rows * Cols] = Rows;
            this.items[Rows * Cols + 1] = Cols;
        }
        public MMatrix(MItemList items, bool Negative, bool Inverse)
        {
            this.text = LangSelection.Functions[Function.matrix];
            this.type = MItemType.Function;
            this.origin = MItemOrigin.Undefined;
            this.negative = Negative;
            this.Inverse = Inverse;
            // items must already end with the row and column counts, and ToArray gives the new
            // matrix its own copies of them.
            this.items = new MItemList(items.ToArray());
        }
        public static MItem operator +(MMatrix c1, MMatrix c2)
        {
            // The sizes must match exactly, otherwise ARIOP_COM is thrown.
            if (c1.Rows == c2.Rows && c1.Cols == c2.Cols)
            {
                // Cells are combined without the matrix signs, so the result is negative only when
                // both operands are: -A + -B gives -(A+B), while mixed signs become a plain
                // difference.
                MMatrix re = new MMatrix((c1.Negative && c2.Negative), false, c1.Rows, c1.Cols);

                if (c1.Negative == c2.Negative)
                {
                    // Starting at Count - 3 skips the two dimension entries and visits every cell.
                    for (int i = c1.Items.Count - (2 + 1); i >= 0; i--)
                        re[i] = c1[i] + c2[i];
                }
                else if (!c2.Negative)
                {
                    // -A + B is computed cell by cell as B - A.
                    for (int i = c1.Items.Count - (2 + 1); i >= 0; i--)
                        re[i] = c2[i] - c1[i];
                }
                else if (!c1.Negative)
                {
                    for (int i = c1.Items.Count - (2 + 1); i >= 0; i--)
                        re[i] = c1[i] - c2[i];
                }
                return re;
            }
            else
                throw new Exception(LangSelection.Errors[Error.ARIOP_COM]);
        }
        public static MItem operator +(MItem c1, MMatrix c2)
        {
            // The scalar is added to every cell, with the same sign rule as the matrix-matrix
            // case; the scalar's sign stands in for the first matrix's sign.
            MMatrix re = new MMatrix((c1.Negative && c2.Negative), false, c2.Rows, c2.Cols);

            if (c1.Negative == c2.Negative)
            {
                for (int i = c2.Items.Count - (2 + 1); i >= 0; i--)
                    re[i] = c1.GetItemWithOptions(true, false) + c2[i];
            }
            else if (!c2.Negative)
            {
                for (int i = c2.Items.Count - (2 + 1); i >= 0; i--)
                    re[i] = c2[i] - c1.GetItemWithOptions(true, false);
            }
            else if (!c1.Negative)
            {
                for (int i = c2.Items.Count - (2 + 1); i >= 0; i--)
                    re[i] = c1 - c2[i];
            }
            return re;
        }
        public static MItem operator +(MMatrix c1, MItem c2)
        {
            MMatrix re = new MMatrix((c1.Negative && c2.Negative), false, c1.Rows, c1.Cols);

            if (c1.Negative == c2.Negative)
            {
                for (int i = c1.Items.Count - (2 + 1); i >= 0; i--)
                    re[i] = c1[i] + c2.GetItemWithOptions(true, false);
            }
            else if (!c2.Negative)
            {
                for (int i = c1.Items.Count - (2 + 1); i >= 0; i--)
                    re[i] = c2 - c1[i];
            }
            else if (!c1.Negative)
            {
                for (int i = c1.Items.Count - (2 + 1); i >= 0; i--)
                    re[i] = c1[i] - c2.GetItemWithOptions(true, false);
            }
            return re;
        }

        public static MItem operator *(MMatrix c1, MMatrix c2)
        {
            // The inner dimensions must agree: a 2x3 times a 3x4 gives a 2x4, where each cell is a
            // sum of three products.
            if (c1.Cols == c2.Rows)
            {
                // The product is negative exactly when the operands' signs differ.
                MMatrix re = new MMatrix((!c1.Negative == c2.Negative), false, c1.Rows, c2.Cols);
                for (int col1 = 0; col1 < re.Cols; col1++)
                    for (int row = 0; row < re.Rows; row++)
                    {
                        // Each cell starts at 0 and adds up the products of row `row` of c1 with
                        // column col1 of c2.
                        re[row, col1] = 0;
                        for (int row1 = 0; row1 < c1.Cols; row1++)
                            re[row, col1] = re[row, col1] + c1[row, row1] * c2[row1, col1];
                    }
                // A 1x1 product is returned as its single cell, with the matrix sign folded in by
                // exclusive or: a non-negative cell in a negative product becomes negative.
                if (re.Rows == 1 && re.Cols == 1)
                {
                    re[0, 0].Negative = !(re[0, 0].Negative == re.Negative);
                    return re[0, 0];
                }
                else return re;
            }
            else
                throw new Exception(LangSelection.Errors[Error.ARIOP_COM]);
        }
        public static MItem operator *(MItem c1, MMatrix c2)
        {
            // Every cell is scaled by the scalar; the sign is the exclusive or of both signs.
            MMatrix re = new MMatrix((!c1.Negative == c2.Negative), false, c2.Rows, c2.Cols);
            for (int col1 = 0; col1 < re.Cols; col1++)
                for (int row = 0; row < re.Rows; row++)
                    re[row, col1] = c1.GetItemWithOptions(true, false) * c2[row, col1];
            return re;
        }
        public static MItem operator *(MMatrix c1, MItem c2)
        {
            MMatrix re = new MMatrix((!c1.Negative == c2.Negative), false, c1.Rows, c1.Cols);
            for (int col1 = 0; col1 < re.Cols; col1++)
                for (int row = 0; row < re.Rows; row++)
                    re[row, col1] = c1[row, col1] * c2.GetItemWithOptions(true, false);
            return re;
        }

        public static MItem operator /(MMatrix c1, MMatrix c2)
        {
            // c2 must be square to have an inverse and must fit c1. The quotient is c1 times the
            // inverse of c2, so Make can throw NOINVERSE here.
            if (c2.Rows == c2.Cols && c1.Cols == c2.Rows)
                return c1 * c2.Make(Function.Inverse, 0, 0);
            else
                throw new Exception(LangSelection.Errors[Error.ARIOP_RAT]);
        }
        public static MItem operator /(MMatrix c1, MItem c2)
        {
            // MItem's * hands the divisor over inverted, and its sign goes on the result, so each
            // cell is divided by the plain divisor.
            MMatrix re = new MMatrix((!c1.Negative == c2.Negative), false, c1.Rows, c1.Cols);
            for (int col1 = 0; col1 < re.Cols; col1++)
                for (int row = 0; row < re.Rows; row++)
                    re[row, col1] = c1[row, col1] / c2.GetItemWithOptions(true, true);
            return re;
        }
        public static MItem operator /(MItem c1, MMatrix c2)
        {
            // A scalar over a matrix is the scalar times the inverse; only squareness is checked
            // here.
            if (c2.Rows == c2.Cols)
                return c1 * c2.Make(Function.Inverse, 0, 0);
            else
                throw new Exception(LangSelection.Errors[Error.ARIOP_RAT]);
        }

        public static MItem operator ^(MMatrix c1, MItem c2)
        {
            // Only a numeric exponent is accepted.
            if (!c2.IsNumber())
                throw new Exception(LangSelection.Errors[Error.ARIOP_LPA]);

            double n = c2.ToNumber();
            // Power zero gives an unsigned matrix the size of the base, with ones where the column
            // index equals the row index and zeros elsewhere.
            if (n == 0)
            {
                MMatrix re = new MMatrix(false, false, c1.Rows, c1.Cols);
                for (int col1 = 0; col1 < c1.Cols; col1++)
                    for (int row = 0; row < c1.Rows; row++)
                        if (col1 == row)
                            re[col1 + row * c1.Cols] = 1;
                        else re[col1 + row * c1.Cols] = 0;
                return re;
            }
            MMatrix factor;
            // Negative powers start from the inverse and then multiply by it |n| - 1 more times,
            // so n = -2 gives inverse * inverse. Both start unsigned, like the base copy.
            if (n < 0)
                factor = ((MMatrix)c1.GetItemWithOptions(true, false)).Make(Function.Inverse,0,0);
            else factor = new MMatrix(c1.items, false, false);
            MMatrix power = new MMatrix(factor.items, false, false);
            // The loop runs |n| - 1 multiplications, so n = 3 gives factor*factor*factor. Once |n|
            // is 2 or more, a non-square base makes the product throw ARIOP_COM.
            for (int k = 1; k < Math.Abs(n); k++)
            {
                // A 1x1 product comes back as a plain item and is made a 1x1 matrix again.
                MItem p = power * factor;
                power = p as MMatrix ?? new MMatrix(new MItemList(new MItem[] { p, 1, 1 }), false, false);
            }
            // Odd powers take the base's sign and even ones stay unsigned, since (-A)^2 = A^2.
            if (n % 2 != 0)
                power.Negative = c1.Negative;
            return power;
        }
        public MMatrix Transpose()
        {
            int Rows = this.Rows;
            int Cols = this.Cols;
            // The result swaps the dimensions and keeps the sign.
            MMatrix reItem = new MMatrix(this.negative, false, Cols, Rows);
            int k = 0;
            for (int i = 0; i < Cols; i++)
            {
                for (int l = 0; l < Rows; l++)
                {
                    // k walks the result row-major while the read goes down each source column:
                    // for a 2x3 source, result cells 0, 1 and 2 are source [0,0], [1,0] and [0,1].
                    reItem[k++] = this[i + l * Cols];
                }
            }
            return reItem;
        }
        public MItem Rank()
        {
            // Make's elimination takes one diagonal pivot per row, which needs at least as many
            // columns as rows; transposing leaves the rank unchanged.
            if (Rows > Cols)
            {
                // Make stores its result in the rank field of the matrix it runs on, here the
                // transposed copy.
                return Transpose().Rank();
            }
            else
            {
                Make(Function.Rank,0,0);
                // Make leaves the count in the rank field and returns null; the int is converted
                // to MItem here.
                return rank;
            }
        }
        public MItem Determinant()
        {
            Make(Function.Determinant,0,0);
            // Make leaves the determinant in det.
            return det;
        }
        public MMatrix VMinor(int row, int col)
        {
            // row and col are one-based; the result is the submatrix with that row and column
            // removed.
            return Make(Function.VMinor, row, col);
        }
        public MItem Minor(int row, int col)
        {
            // Make builds the submatrix and takes its determinant, which it leaves in det.
            Make(Function.Minor, row, col);
            return det;
        }
        public MItem Alg(int row, int col)
        {
            // This works like Minor, but det starts at +1 or -1 by the parity of row + col: row 1
            // and col 2 give -1.
            Make(Function.Alg, row, col);
            return det;
        }
        private MMatrix Make(Function action, int row, int col)
        {
            detrev = 1;
            det = 1;
            rank = 1;

            // Rank is the only action that accepts a non-square matrix.
            if (this.Rows != this.Cols && (action == Function.Inverse || action == Function.Determinant || action == Function.VMinor || action == Function.Minor || action == Function.Alg))
                throw new Exception(LangSelection.Errors[Error.OUT_MATRIX]);

            int Cols = this.Cols;
            int Rows = this.Rows;

            // Inverse works on the augmented [A | I], which is twice as wide: a 3x3 becomes 3x6.
            if (action == Function.Inverse) Cols *= 2;
            if (action == Function.VMinor || action == Function.Minor || action == Function.Alg)
            {
                // Minors work on the (n-1)x(n-1) submatrix.
                Cols--;
                Rows--;
            }

            MMatrix work = new MMatrix(false, false, Rows, Cols);
            // snapshot mirrors work and is the read source during row updates, so a row can be
            // rewritten while its old values are still needed.
            MMatrix snapshot = new MMatrix(false, false, Rows, Cols);
            MMatrix result = new MMatrix(false, false, 1, 1);

            if (action == Function.VMinor || action == Function.Minor || action == Function.Alg)
            {
                // The indexes are one-based and must lie within the matrix.
                if (this.Rows < row || this.Cols < col || row < 1 || col < 1)
                    throw new Exception(LangSelection.Errors[Error.INDEX_OPT]);
                // A 1x1 matrix has no minor.
                if (this.Rows < 2 && this.Cols < 2)
                    throw new Exception(LangSelection.Errors[Error.MINMIN]);

                if (action == Function.Alg)
                    det = (((row + col) % 2 == 0) ? 1 : -1);

                int y = 0;
                int s = 0;

                // k and l walk the source columns and rows and skip the removed ones, while s and
                // y track the target column and row. For a 3x3 with row 2 and col 1, target [0,0]
                // is this[0,1] and [1,0] is this[2,1].
                for (int k = 0; k < Cols + 1; k++)
                {
                    y = 0;
                    if (k == col - 1) { }
                    else
                    {
                        for (int l = 0; l < Rows + 1; l++)
                        {
                            if (l == row - 1)
                            {
                            }
                            else
                            {
                                work[y, s] = snapshot[y, s] = this[l, k];
                                y++;
                            }
                        }
                        s++;
                    }
                }
                // VMinor stops here and returns the submatrix with the matrix sign; Minor and Alg
                // go on to take its determinant.
                if (action == Function.VMinor)
                {
                    if (negative)
                        work.negative = !work.negative;
                    return work;
                }
                else
                    action = Function.Determinant;
            }
            else
            {
                if (action == Function.Rank)
                    for (int i = 0; i < Cols; i++)
                        for (int l = 0; l < Rows; l++)
                            work[l, i] = snapshot[l, i] = this[l, i];
                else
                    for (int i = 0; i < Cols; i++)
                        for (int l = 0; l < Rows; l++)
                        {
                            // The left block copies the matrix. The right block, present only for
                            // Inverse, gets 1 where i == Rows + l, which forms the identity. For
                            // Determinant, Cols equals Rows, so only the copy runs.
                            if (i < Rows)
                                work[l, i] = snapshot[l, i] = this[l, i];
                            else
                                if (i == Rows + l)
                                work[l, i] = snapshot[l, i] = 1;
                            else
                                work[l, i] = snapshot[l, i] = 0;
                        }
            }

            // Forward elimination below the diagonal. snapshot is a copy of work used as the read
            // source for each row update.
            for (int i = 0; i < Rows; i++)
            {
                for (int l = i + 1; l < Rows; l++)
                {
                    // Zero tests compare the text form, so only cells printed as "0" count as zero
                    // and symbolic cells count as non-zero.
                    if (snapshot[l, i].ToString() != "0")
                    {
                        // When the pivot is zero, row i is swapped with the lowest row that has a
                        // non-zero entry in column i.
                        if (work[i, i].ToString() == "0")
                        {
                            for (int m = 0; m < Rows - i; m++)
                            {
                                if (work[Rows - 1 - m, i].ToString() != "0")
                                {
                                    for (int j = 0; j < Cols; j++)
                                    {
                                        work[i, j] = snapshot[Rows - 1 - m, j];
                                        work[Rows - 1 - m, j] = snapshot[i, j];
                                    }
                                    // l-- makes the loop revisit the same row under the new pivot.
                                    l--;
                                    for (int j = 0; j < Cols; j++)
                                        for (int k = 0; k < Rows; k++)
                                            snapshot[k, j] = work[k, j];
                                    // A row swap flips the sign of the determinant.
                                    detrev *= -1;
                                    break;
                                }
                            }
                        }
                        else work = Gauss(work, snapshot, l, i, Cols, Rows, i);
                    }
                }
            }
            // Each Gauss step multiplied a row by its pivot, so the diagonal product is divided by
            // detrev. For example, with [[2,1],[4,3]], row 1 becomes 2*[4,3] - 4*[2,1] = [0,2] and
            // detrev = 2; the diagonal product is 4, so det = 4/2 = 2.
            for (int i = 0; i < Rows; i++)
            {
                det *= work[i, i];
            }

            det /= detrev;
            // The cells are read without the matrix sign, so a negated matrix of odd size (or
            // whose minor is of odd size) has the opposite determinant.
            if (negative && Rows % 2 != 0)
                det = -det;

            if (action == Function.Determinant)
            {
                // Determinant, Minor and Alg deliver their result through det, so nothing is
                // returned.
                return null;
            }
            else
            {
                if (action == Function.Inverse || action == Function.Rank)
                {
                    // Only Inverse stops on a zero determinant; Rank goes on to count rows.
                    if ((det.ToString() == "0" && action == Function.Inverse))
                        throw new Exception(LangSelection.Errors[Error.NOINVERSE]);
                    else
                    {
                        // The backward pass clears the entries above each pivot, from the bottom
                        // row up and starting at column 0. det is already fixed, so the further
                        // scaling of detrev does not change it.
                        for (int i = Rows - 1; i >= 0; i--)
                        {
                            for (int m = i - 1; m >= 0; m--)
                            {
                                if (snapshot[m, i].ToString() == "0" || work[i, i].ToString() == "0")
                                {
                                }
                                else
                                    work = Gauss(work, snapshot, m, i, Cols, Rows, 0);
                            }
                        }
                        for (int i = Rows - 1; i >= 0; i--)
                        {
                            if (work[i, i].ToString() != "1")
                            {
                                // The row is divided by snapshot[i,i] rather than work[i,i],
                                // because work[i,i] becomes 1 on the first step and the later
                                // cells still need the old pivot. Rows whose pivot is zero are
                                // left as they are.
                                if (snapshot[i, i].ToString() != "1" && snapshot[i, i].ToString() != "0")
                                    for (int l = i; l < Cols; l++)
                                        work[i, l] = work[i, l] / snapshot[i, i];

                            }
                        }
                        if (action == Function.Inverse)
                        {
                            // The inverse is the right half of the augmented matrix: for a 3x6,
                            // columns 3 to 5.
                            result = new MMatrix(false,false,Rows,Cols / 2);
                            for (int i = 0; i < Cols; i++)
                                for (int j = 0; j < Rows; j++)
                                    if (i >= Cols / 2)
                                        result[j, i - Cols / 2] = work[j, i];
                        }
                        else if (action == Function.Rank)
                        {
                            // Rank is the number of rows that still have a non-zero cell after
                            // elimination.
                            rank = 0;
                            for (int j = 0; j < Rows; j++)
                            {
                                for (int i = 0; i < Cols; i++)
                                {
                                    if (work[j, i].ToString() != "0")
                                    {
                                        rank++;
                                        break;
                                    }
                                }
                            }
                            return null;
                        }
                    }
                }
                else
                    result = work;
                // The inverse carries the matrix sign, since the inverse of -A is -(A^-1).
                if (negative)
                    result.negative = !result.negative;
                return result;
            }
        }
        /// <summary>
        /// Row operation: row `row` becomes work[pivot,pivot] * row `row` - snapshot[row,pivot] *
        /// row `pivot`, from column startCol onward. The row is scaled by the pivot
        /// work[pivot,pivot], which detrev records, and snapshot is then resynced to work.
        /// </summary>
        private MMatrix Gauss(MMatrix work, MMatrix snapshot, int row, int pivot, int cols, int rows, int startCol)
        {
            for (int l = startCol; l < cols; l++)
                work[row, l] = work[pivot, pivot] * snapshot[row, l] - snapshot[row, pivot] * work[pivot, l];
            detrev *= work[pivot, pivot];
            for (int i = 0; i < cols; i++)
            {
                for (int l = 0; l < rows; l++)
                {
                    snapshot[l, i] = work[l, i];
                }
            }
            return work;
        }
    }
}
