/*
 * Represents a set of alternative values, such as the results of a multi-valued operation, as a
 * flat TNumber array that takes part in BaseEntry arithmetic. Com, Sub, Mul, Div and Pow wrap any
 * supported operand in a TSystem and combine each element of this set with each element of the
 * other, so set sizes multiply. Single-argument functions map element by element and keep size and
 * order. ToTerms and ToString write the elements, optionally dropping textual duplicates through
 * Repeat depending on GlobalParams.SystemItemsType, then append the element count and a 1 before
 * the Function.Sys marker. A one-element set is written as that element alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SMath.Manager;

namespace TalviMex.Math.Numeric
{
    public class TSystem : BaseEntry
    {
        #region Constructors

        /// <summary>
        /// Holds the set's elements as a flat one-dimensional list, not as rows and columns; El
        /// reads it as a single column.
        /// </summary>
        public TNumber[] matrix;
        /// <summary>
        /// Stores the array reference itself without copying, so later writes to the caller's array
        /// show in this set.
        /// </summary>
        public TSystem(TNumber[] matrix)
        {
            this.matrix = matrix;
        }

        public TSystem(double value)
            : this(new TNumber[] { (TNumber)value })
        {
        }

        public TSystem(TDouble value)
            : this(new TNumber[] { (TNumber)value })
        {
        }

        public TSystem(TFraction value)
            : this(new TNumber[] { (TNumber)value })
        {
        }

        public TSystem(TInfinity value)
            : this(new TNumber[] { (TNumber)value })
        {
        }

        public TSystem(TComplex value)
            : this(new TNumber[] { (TNumber)value })
        {
        }

        /// <summary>
        /// Each single-value constructor builds a one-element set. TMatrix has this constructor but
        /// no implicit conversion below, which is why the dispatch methods write new TSystem for a
        /// matrix operand.
        /// </summary>
        public TSystem(TMatrix value)
            : this(new TNumber[] { (TNumber)value })
        {
        }

        /// <summary>
        /// These conversions let the dispatch methods and callers treat a plain scalar, fraction,
        /// infinity or complex value as a one-element set.
        /// </summary>
        public static implicit operator TSystem(double value)
        {
            return new TSystem(value);
        }

        public static implicit operator TSystem(TDouble value)
        {
            return new TSystem(value);
        }

        public static implicit operator TSystem(TFraction value)
        {
            return new TSystem(value);
        }

        public static implicit operator TSystem(TInfinity value)
        {
            return new TSystem(value);
        }

        public static implicit operator TSystem(TComplex value)
        {
            return new TSystem(value);
        }

        #endregion
        #region BaseEntry members

        /// <summary>
        /// Each supported operand is wrapped as a TSystem and added through the cross-pairing +
        /// operator, and .obj unwraps the result to its underlying entry. Any other type is handed
        /// to value.Com with this system as the argument, so that type decides the sum.
        /// </summary>
        public override BaseEntry Com(BaseEntry value)
        {
            if (value is TDouble)
                return (this + (TSystem)(TDouble)value).obj;
            if (value is TFraction)
                return (this + (TSystem)(TFraction)value).obj;
            if (value is TInfinity)
                return (this + (TSystem)(TInfinity)value).obj;
            if (value is TComplex)
                return (this + (TSystem)(TComplex)value).obj;
            if (value is TMatrix)
                return (this + new TSystem((TMatrix)value)).obj;
            if (value is TSystem)
                return (this + (TSystem)value).obj;

            return value.Com(this);
        }

        /// <summary>
        /// Same dispatch as Com with this set on the left. Unlike Com, unsupported types go to
        /// BaseEntry.Sub instead of being passed to the operand.
        /// </summary>
        public override BaseEntry Sub(BaseEntry value)
        {
            if (value is TDouble)
                return (this - (TSystem)(TDouble)value).obj;
            if (value is TFraction)
                return (this - (TSystem)(TFraction)value).obj;
            if (value is TInfinity)
                return (this - (TSystem)(TInfinity)value).obj;
            if (value is TComplex)
                return (this - (TSystem)(TComplex)value).obj;
            if (value is TMatrix)
                return (this - new TSystem((TMatrix)value)).obj;
            if (value is TSystem)
                return (this - (TSystem)value).obj;

            return base.Sub(value);
        }

        /// <summary>
        /// Multiplication dispatch; pairs are formed by the * operator with this set's elements as
        /// left factors.
        /// </summary>
        public override BaseEntry Mul(BaseEntry value)
        {
            if (value is TDouble)
                return (this * (TSystem)(TDouble)value).obj;
            if (value is TFraction)
                return (this * (TSystem)(TFraction)value).obj;
            if (value is TInfinity)
                return (this * (TSystem)(TInfinity)value).obj;
            if (value is TComplex)
                return (this * (TSystem)(TComplex)value).obj;
            if (value is TMatrix)
                return (this * new TSystem((TMatrix)value)).obj;
            if (value is TSystem)
                return (this * (TSystem)value).obj;

            return base.Mul(value);
        }

        /// <summary>
        /// Division dispatch; this set's elements are the dividends and the operand's elements the
        /// divisors.
        /// </summary>
        public override BaseEntry Div(BaseEntry value)
        {
            if (value is TDouble)
                return (this / (TSystem)(TDouble)value).obj;
            if (value is TFraction)
                return (this / (TSystem)(TFraction)value).obj;
            if (value is TInfinity)
                return (this / (TSystem)(TInfinity)value).obj;
            if (value is TComplex)
                return (this / (TSystem)(TComplex)value).obj;
            if (value is TMatrix)
                return (this / new TSystem((TMatrix)value)).obj;
            if (value is TSystem)
                return (this / (TSystem)value).obj;

            return base.Div(value);
        }

        /// <summary>
        /// Goes through Power rather than an operator, so element powers that are themselves sets
        /// are flattened into one list.
        /// </summary>
        public override BaseEntry Pow(BaseEntry value)
        {
            if (value is TDouble)
                return Power((TSystem)(TDouble)value).obj;
            if (value is TFraction)
                return Power((TSystem)(TFraction)value).obj;
            if (value is TInfinity)
                return Power((TSystem)(TInfinity)value).obj;
            if (value is TComplex)
                return Power((TSystem)(TComplex)value).obj;
            if (value is TMatrix)
                return Power(new TSystem((TMatrix)value)).obj;
            if (value is TSystem)
                return Power((TSystem)value).obj;

            return base.Pow(value);
        }

        #endregion

        #region Operators

        public static TNumber operator +(TSystem c1, TSystem c2)
        {
            // The result size is the product of the two lengths, so an empty operand gives an
            // empty result.
            TSystem result = new TSystem(new TNumber[c1.matrix.Length * c2.matrix.Length]);
            int j = 0;
            // c2 drives the outer loop. For c1 = [a, b] and c2 = [x, y] the order is a+x, b+x,
            // a+y, b+y, and j walks the result array once in that order.
            for (int i = 0; i < c2.matrix.Length; i++)
            {
                for (int k = 0; k < c1.matrix.Length; k++)
                {
                    result.matrix[j++] = c1.matrix[k].obj.Com(c2.matrix[i].obj);
                }
            }
            // The TSystem is returned through the declared TNumber return type.
            return result;
        }

        public static TNumber operator -(TSystem c1, TSystem c2)
        {
            // Same cross pairing and order as addition, with each c1 element minus each c2
            // element.
            TSystem result = new TSystem(new TNumber[c1.matrix.Length * c2.matrix.Length]);
            int j = 0;
            for (int i = 0; i < c2.matrix.Length; i++)
            {
                for (int k = 0; k < c1.matrix.Length; k++)
                {
                    result.matrix[j++] = c1.matrix[k].obj.Sub(c2.matrix[i].obj);
                }
            }
            return result;
        }

        public static TNumber operator *(TSystem c1, TSystem c2)
        {
            // Cross pairing as in addition; with c1 = [2, 3] and c2 = [10] the result is [20, 30].
            TSystem result = new TSystem(new TNumber[c1.matrix.Length * c2.matrix.Length]);
            int j = 0;
            for (int i = 0; i < c2.matrix.Length; i++)
            {
                for (int k = 0; k < c1.matrix.Length; k++)
                {
                    result.matrix[j++] = c1.matrix[k].obj.Mul(c2.matrix[i].obj);
                }
            }
            return result;
        }

        public static TNumber operator /(TSystem c1, TSystem c2)
        {
            // Cross pairing as in addition, with each c1 element divided by each c2 element.
            TSystem result = new TSystem(new TNumber[c1.matrix.Length * c2.matrix.Length]);
            int j = 0;
            for (int i = 0; i < c2.matrix.Length; i++)
            {
                for (int k = 0; k < c1.matrix.Length; k++)
                {
                    result.matrix[j++] = c1.matrix[k].obj.Div(c2.matrix[i].obj);
                }
            }
            return result;
        }

        public static bool operator ==(TSystem c1, TSystem c2)
        {
            // Two nulls are equal and one null is unequal. Casting to object keeps these checks
            // from calling this operator again.
            if ((null == (object)c1) || (null == (object)c2))
                return ((null == (object)c1) && (null == (object)c2));
            // Sets of different size are unequal. Otherwise elements are compared position by
            // position with TNumber inequality, so the same values in another order compare
            // unequal.
            if (c1.matrix.Length != c2.matrix.Length)
                return false;
            for (int i = 0; i < c1.matrix.Length; i++)
            {
                if (c1.matrix[i] != c2.matrix[i])
                    return false;
            }
            return true;
        }

        public static bool operator !=(TSystem c1, TSystem c2)
        {
            return !(c1 == c2);
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region Functions

        /// <summary>
        /// Raises each element to each exponent, with exponents in the outer loop as in the
        /// operators. An element power that is itself a TSystem is spread into the list instead of
        /// nested. The result can therefore hold more than this.matrix.Length * value.matrix.Length
        /// entries, which is why it is built in a List.
        /// </summary>
        public TNumber Power(TSystem value)
        {
            System.Collections.Generic.List<TNumber> result = new System.Collections.Generic.List<TNumber>();
            for (int j = 0; j < value.matrix.Length; j++)
            {
                for (int i = 0; i < this.matrix.Length; i++)
                {
                    TNumber power = this.matrix[i].Power(value.matrix[j]);
                    if (power.obj is TSystem)
                    {
                        TSystem sys = (TSystem)power.obj;
                        result.AddRange(sys.matrix);
                    }
                    else result.Add(power);
                }
            }
            return new TSystem(result.ToArray());
        }

        /// <summary>
        /// Treats the set as a one-column vector with 1-based indices. With three elements, El(3,
        /// 1) returns matrix[2], while El(0, 1), El(4, 1) or any col other than 1 throws
        /// EvaluationException with Error.TOO5.
        /// </summary>
        public TNumber El(int row, int col)
        {
            if ((matrix.Length < row) || (1 != col) || (row < 1))
                throw new SMath.Manager.EvaluationException(Error.TOO5);
            return matrix[row - 1];
        }

        /// <summary>
        /// Sign and the functions below map each element through the TNumber method of the same
        /// name, keeping size and order; an empty set stays empty.
        /// </summary>
        public TNumber Sign()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Sign();
            return result;
        }

        public TNumber Factorial()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Factorial();
            return result;
        }

        public TNumber Transpose()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Transpose();
            return result;
        }

        public TNumber Trace()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Trace();
            return result;
        }

        /// <summary>
        /// Rank, Trace and Determinant are taken per element, so a set of matrices yields one such
        /// value for each matrix.
        /// </summary>
        public TNumber Rank()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Rank();
            return result;
        }

        public TNumber Determinant()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Determinant();
            return result;
        }

        public TNumber Arg()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Arg();
            return result;
        }

        public TNumber Abs()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Abs();
            return result;
        }

        public TNumber Re()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Re();
            return result;
        }

        public TNumber Im()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Im();
            return result;
        }

        /// <summary>
        /// Max is taken inside each element, not across the set, so the result keeps one entry per
        /// element rather than a single largest value.
        /// </summary>
        public TNumber Max()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Max();
            return result;
        }

        /// <summary>
        /// Like Max, this gives each element's own Min and not the smallest element of the set.
        /// </summary>
        public TNumber Min()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Min();
            return result;
        }

        public TNumber Sin()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Sin();
            return result;
        }

        public TNumber Cos()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Cos();
            return result;
        }

        public TNumber Tan()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Tan();
            return result;
        }

        public TNumber Cot()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Cot();
            return result;
        }

        public TNumber ASin()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].ASin();
            return result;
        }

        public TNumber ACos()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].ACos();
            return result;
        }

        public TNumber ATan()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].ATan();
            return result;
        }

        public TNumber ACot()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].ACot();
            return result;
        }

        public TNumber ASinH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].ASinH();
            return result;
        }

        public TNumber ACosH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].ACosH();
            return result;
        }

        public TNumber ATanH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].ATanH();
            return result;
        }

        public TNumber ACotH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].ACotH();
            return result;
        }

        public TNumber SinH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].SinH();
            return result;
        }

        public TNumber CosH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].CosH();
            return result;
        }

        public TNumber TanH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].TanH();
            return result;
        }

        public TNumber CotH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].CotH();
            return result;
        }

        public TNumber Ln()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
                result.matrix[i] = matrix[i].Ln();
            return result;
        }

        /// <summary>
        /// Pairs each element with each base, bases in the outer loop. For elements [a, b] and
        /// bases [2, 10] the order is log2 a, log2 b, log10 a, log10 b. Unlike Power, set-valued
        /// results are stored as single entries, not flattened.
        /// </summary>
        public TNumber Log(TSystem Base)
        {
            TSystem result = new TSystem(new TNumber[matrix.Length * Base.matrix.Length]);
            int j = 0;
            for (int i = 0; i < Base.matrix.Length; i++)
            {
                for (int k = 0; k < matrix.Length; k++)
                {
                    result.matrix[j++] = matrix[k].Log(Base.matrix[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Reports whether the element at index has the same plain ToString text as any earlier
        /// element. The comparison is done on text rather than on values. The cost is O(index), so a
        /// full deduplication pass is quadratic.
        /// </summary>
        private bool Repeat(int index)
        {
            for (int i = 0; i < index; i++)
                if (matrix[i].obj.ToString() == matrix[index].obj.ToString())
                    return true;
            return false;
        }

        #endregion
        #region ICloneable members

        /// <summary>
        /// Returns this same instance, so a clone shares its matrix array with the original.
        /// </summary>
        public override BaseEntry Clone()
        {
            return this;
        }

        #endregion
        #region ITermList Members

        /// <summary>
        /// Only a one-element set has a double value; an empty set or a larger one gives NaN.
        /// </summary>
        public override double ToDouble()
        {
            if (matrix.Length == 1)
                return matrix[0].obj.ToDouble();
            return double.NaN;
        }

        /// <summary>
        /// A matrix whose unit holds one entry is written through that entry's own terms instead of
        /// the matrix's term form.
        /// </summary>
        public Term[] MatrixToEI(TMatrix value, int decimalPlaces, FractionsType fractionType)
        {
            if (value.unit.Length == 1)
                return value.unit[0, 0].obj.ToTerms(decimalPlaces, fractionType);
            return value.ToTerms(decimalPlaces, fractionType);
        }

        public override Term[] ToTerms(int decimalPlaces, FractionsType fractionType)
        {
            // Elements are cast to TMatrix before output, so writing the set relies on each
            // element having that conversion.
            if (matrix.Length == 1)
                return MatrixToEI((TMatrix)matrix[0], decimalPlaces, fractionType);
            else
            {
                int count = 0;
                // Terms are pushed onto a Stack and later popped into descending positions, which
                // puts them back in push order.
                System.Collections.Stack terms = new System.Collections.Stack();
                for (int i = 0; i < matrix.Length; i++)
                    if ((SysSettings.List == GlobalParams.SystemItemsType) || (!Repeat(i)))
                    {
                        Term[] elementTerms = MatrixToEI((TMatrix)matrix[i], decimalPlaces, fractionType);
                        for (int j = 0; j < elementTerms.Length; j++)
                            terms.Push(elementTerms[j]);
                        count++;
                    }
                // The three extra slots hold the count, the constant 1 and the Sys function term.
                // Their size comes from the full Stack before any pop.
                Term[] result = new Term[terms.Count + 3];
                // The starting index is read once before popping begins, so the shrinking Count
                // does not change the bound. The last pushed term lands at the highest index.
                for (int i = terms.Count - 1; i >= 0; i--)
                    result[i] = (Term)terms.Pop();
                result[result.Length - 3] = new Term(count.ToString(), TermType.Real, 0);
                result[result.Length - 2] = new Term("1", TermType.Real, 0);
                // The arity count + 2 covers the count element arguments plus the count and 1
                // terms before it. For example, distinct scalars 2 and 3 give the terms 2, 3, 2, 1
                // and then Sys with arity 4.
                result[result.Length - 1] = new Term(Function.Sys, TermType.Functional, count + 2);
                return result;
            }
        }

        public override string ToString(int decimalPlaces, FractionsType fractionType)
        {
            if (matrix.Length == 1)
                return matrix[0].obj.ToString(decimalPlaces, fractionType);
            else
            {
                // Each written element is followed by the separator, so the count can be appended
                // right after the last one.
                int count = 0;
                string result = "";
                for (int i = 0; i < matrix.Length; i++)
                    if ((SysSettings.List == GlobalParams.SystemItemsType) || (!Repeat(i)))
                    {
                        result += matrix[i].obj.ToString(decimalPlaces, fractionType) + GlobalParams.ArgumentsSeparator;
                        count++;
                    }
                // When deduplication leaves a single element, that element is returned alone, with
                // its trailing separator trimmed and no Sys wrapper.
                if (1 == count)
                    return result.TrimEnd(GlobalParams.ArgumentsSeparator);
                // Writing the separator as ;, distinct elements 2 and 3 give Function.Sys followed
                // by (2;3;2;1). Outside List mode, [2, 2, 3] gives the same text, since the
                // repeated 2 is skipped and count is 2. This matches the argument layout ToTerms
                // builds.
                return Function.Sys + "(" + result + count + GlobalParams.ArgumentsSeparator + "1)";
            }
        }

        #endregion
    }
}
