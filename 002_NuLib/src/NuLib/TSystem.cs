/*
 * Holds a set of values as a TNumber array and lifts operations onto the whole set.
 * Single-argument functions map each element and keep the order. Two-operand arithmetic, Log and
 * Power pair every element of one set with every element of the other, so the lengths multiply.
 * Power also flattens any set that an element returns. ToString and ToEI skip elements whose text
 * repeats an earlier one unless the language setting is Local. ToString wraps two or more kept
 * elements in the Sys function followed by a count and a 1. ToEI adds that wrapper whenever the
 * array has more than one element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torronex;

namespace NuLib
{
    public class TSystem
    {
        /// <summary>
        /// Elements of the set. The constructors store the given array itself, not a copy.
        /// </summary>
        public TNumber[] matrix;
        /// <summary>
        /// Keeps the caller's array reference, so later writes to that array are seen through this
        /// set.
        /// </summary>
        public TSystem(TNumber[] matrix)
        {
            this.matrix = matrix;
        }

        /// <summary>
        /// Each one-value constructor wraps its argument in a one-element array through the TNumber
        /// conversion.
        /// </summary>
        public TSystem(double value)
            : this(new TNumber[] { (TNumber)value })
        {
        }

        public TSystem(TDouble value)
            : this(new TNumber[] { (TNumber)value })
        {

        }

        public TSystem(TDrob value)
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

        public TSystem(TMatrix value)
            : this(new TNumber[] { (TNumber)value })
        {

        }

        /// <summary>
        /// Shares the source's array instance, so element writes through either set show in both.
        /// </summary>
        public TSystem(TSystem value)
            : this(value.matrix)
        {

        }

        public TSystem(TNumber value)
            : this(new TNumber[] { value })
        {

        }

        /// <summary>
        /// Equals and GetHashCode keep object's reference behavior. Element-wise comparison is done
        /// by ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Raises every element to every exponent, with the exponent in the outer loop, so the
        /// results are grouped by exponent. A result that is itself a set is spliced in element by
        /// element, which keeps the output flat.
        /// </summary>
        public TNumber Power(TSystem value)
        {
            Stack stack = new Stack();
            for (int i = 0; i < value.matrix.Length; i++)
            {
                for (int j = 0; j < matrix.Length; j++)
                {
                    TNumber r = matrix[j].Power(value.matrix[i]);
                    if (r.obj is TSystem)
                    {
                        TSystem powers = (TSystem)r;
                        for (int k = 0; k < powers.matrix.Length; k++)
                        {
                            stack.Push(powers.matrix[k]);
                        }
                    }
                    else
                    {
                        stack.Push(r);
                    }
                }
            }
            TSystem result = new TSystem(new TNumber[stack.Count]);
            // Popping from the highest index down undoes the stack's reverse order. With pushes
            // a^x then b^x, b^x is popped first into slot 1 and a^x into slot 0.
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                result.matrix[i] = (TNumber)stack.Pop();
            }
            return new TNumber(result);
        }

        /// <summary>
        /// Treats the set as a one-column vector with 1-based indices. col must be 1 and row must
        /// be between 1 and Length, or NotCorrect is thrown. Example: El(2, 1) returns matrix[1].
        /// </summary>
        public TNumber El(int row, int col)
        {
            if ((matrix.Length < row) || (col != 1) || (row < 1))
            {
                throw new SSException(Error.NotCorrect);
            }
            return matrix[row - 1];
        }

        #region Matrix Functions

        /// <summary>
        /// Each element gets the function. The result keeps the set's length and order. The
        /// single-argument functions below follow the same pattern.
        /// </summary>
        public TNumber Sign()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Sign();
            }
            return new TNumber(result);
        }

        public TNumber Factorial()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Factorial();
            }
            return new TNumber(result);
        }

        public TNumber Transpose()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Transpose();
            }
            return new TNumber(result);
        }

        public TNumber Trace()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Trace();
            }
            return new TNumber(result);
        }

        public TNumber Rank()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Rank();
            }
            return new TNumber(result);
        }

        public TNumber Determinant()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Determinant();
            }
            return new TNumber(result);
        }

        public TNumber Arg()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Arg();
            }
            return new TNumber(result);
        }

        public TNumber Abs()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Abs();
            }
            return new TNumber(result);
        }

        public TNumber Re()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Re();
            }
            return new TNumber(result);
        }

        public TNumber Im()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Im();
            }
            return new TNumber(result);
        }

        /// <summary>
        /// Max and Min work inside each element, not across the set, so the result still has one
        /// entry per element.
        /// </summary>
        public TNumber Max()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Max();
            }
            return new TNumber(result);
        }

        public TNumber Min()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Min();
            }
            return new TNumber(result);
        }

        #endregion

        #region Trig Functions

        public TNumber Sin()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Sin();
            }
            return new TNumber(result);
        }

        public TNumber Cos()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Cos();
            }
            return new TNumber(result);
        }

        public TNumber Tan()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Tan();
            }
            return new TNumber(result);
        }

        public TNumber Cot()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Cot();
            }
            return new TNumber(result);
        }

        public TNumber ASin()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].ASin();
            }
            return new TNumber(result);
        }

        public TNumber ACos()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].ACos();
            }
            return new TNumber(result);
        }

        public TNumber ATan()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].ATan();
            }
            return new TNumber(result);
        }

        public TNumber ACot()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].ACot();
            }
            return new TNumber(result);
        }

        public TNumber ASinH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].ASinH();
            }
            return new TNumber(result);
        }

        public TNumber ACosH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].ACosH();
            }
            return new TNumber(result);
        }

        public TNumber ATanH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].ATanH();
            }
            return new TNumber(result);
        }

        public TNumber ACotH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].ACotH();
            }
            return new TNumber(result);
        }

        public TNumber SinH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].SinH();
            }
            return new TNumber(result);
        }

        public TNumber CosH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].CosH();
            }
            return new TNumber(result);
        }

        public TNumber TanH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].TanH();
            }
            return new TNumber(result);
        }

        public TNumber CotH()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].CotH();
            }
            return new TNumber(result);
        }

        #endregion

        #region Logarifm Functions

        public TNumber Ln()
        {
            TSystem result = new TSystem(new TNumber[matrix.Length]);
            for (int i = 0; i < matrix.Length; i++)
            {
                result.matrix[i] = matrix[i].Ln();
            }
            return new TNumber(result);
        }

        /// <summary>
        /// Base is converted to a set, so a single base becomes a one-element set. Results are
        /// ordered base first: values {a, b} with bases {c, d} give log_c a, log_c b, log_d a,
        /// log_d b.
        /// </summary>
        public TNumber Log(TNumber Base)
        {
            TSystem _base = (TSystem)Base;
            TSystem result = new TSystem(new TNumber[matrix.Length*_base.matrix.Length]);
            int k = 0;
            for (int i = 0; i < _base.matrix.Length; i++)
            {
                for (int j = 0; j < matrix.Length; j++)
                {
                    result.matrix[k++] = matrix[j].Log(_base.matrix[i]);
                }
            }
            return new TNumber(result);
        }

        #endregion
        #region Arithmetic Functions

        /// <summary>
        /// Cartesian sum with c2 in the outer loop: {1, 2} + {10, 20} gives 11, 12, 21, 22. An
        /// empty operand gives an empty set. Subtract, Multiply and Divide below use the same
        /// order.
        /// </summary>
        static TNumber Add(TSystem c1, TSystem c2)
        {
            TSystem result = new TSystem(new TNumber[c1.matrix.Length * c2.matrix.Length]);
            int k = 0;
            for (int i = 0; i < c2.matrix.Length; i++)
            {
                for (int j = 0; j < c1.matrix.Length; j++)
                {
                    result.matrix[k++] = c1.matrix[j] + c2.matrix[i];
                }
            }
            return new TNumber(result);
        }

        static TNumber Subtract(TSystem c1, TSystem c2)
        {
            TSystem result = new TSystem(new TNumber[c1.matrix.Length * c2.matrix.Length]);
            int k = 0;
            for (int i = 0; i < c2.matrix.Length; i++)
            {
                for (int j = 0; j < c1.matrix.Length; j++)
                {
                    result.matrix[k++] = c1.matrix[j] - c2.matrix[i];
                }
            }
            return new TNumber(result);
        }

        static TNumber Multiply(TSystem c1, TSystem c2)
        {
            TSystem result = new TSystem(new TNumber[c1.matrix.Length * c2.matrix.Length]);
            int k = 0;
            for (int i = 0; i < c2.matrix.Length; i++)
            {
                for (int j = 0; j < c1.matrix.Length; j++)
                {
                    result.matrix[k++] = c1.matrix[j] * c2.matrix[i] ;
                }
            }
            return new TNumber(result);
        }

        static TNumber Divide(TSystem c1, TSystem c2)
        {
            TSystem result = new TSystem(new TNumber[c1.matrix.Length * c2.matrix.Length]);
            int k = 0;
            for (int i = 0; i < c2.matrix.Length; i++)
            {
                for (int j = 0; j < c1.matrix.Length; j++)
                {
                    result.matrix[k++] = c1.matrix[j] / c2.matrix[i];
                }
            }
            return new TNumber(result);
        }

        #endregion

        #region Comparing Functions

        /// <summary>
        /// The comparison is order-sensitive. It needs equal lengths and each pair equal under
        /// TNumber's !=, so {1, 2} and {2, 1} are not equal.
        /// </summary>
        static bool IsEqual(TSystem c1, TSystem c2)
        {  
            if (c1.matrix.Length != c2.matrix.Length)
            {
                return false;
            }
            for (int i = 0; i < c1.matrix.Length; i++)
            {
                if (c1.matrix[i] != c2.matrix[i])
                {
                    return false;
                }
            }
            return true;
        }

        static bool IsNotEqual(TSystem c1, TSystem c2)
        {
            return !IsEqual(c1, c2);
        }

        #endregion


        /// <summary>
        /// Returns true when the element at inc has the same ToString text as any element before
        /// it, so duplicates are found by text, not by value. Index 0 has nothing before it, so the
        /// first element is never a repeat.
        /// </summary>
        bool Repeat(int inc)
        {
            for (int i = 0; i < inc; i++)
            {
                if (matrix[i].ToString() == matrix[inc].ToString()) 
                {
                    return true; 
                }
            }
            return false;
        }

        /// <summary>
        /// Only a one-element set has a double value. Larger or empty sets give NaN rather than
        /// throwing.
        /// </summary>
        public double ToDouble()
        {
            if (matrix.Length == 1)
            {
                return matrix[0].ToDouble();
            }
            return double.NaN;
        }

        /// <summary>
        /// unit.Length counts every cell of the 2D array. A 1×1 matrix is therefore drawn as its
        /// only element, and anything larger is drawn as a matrix.
        /// </summary>
        public EquImage[] MatrixToEI(TMatrix value)
        {
            if (value.unit.Length == 1)
            {
                return value.unit[0, 0].ToEI(); 
            }
            return value.ToEI();
        }

        public EquImage[] ToEI()
        {
            // The single-element case returns early, with no duplicate check and no Sys wrapper.
            if (matrix.Length == 1)
            {
                return MatrixToEI((TMatrix)matrix[0]);
            }

            int count = 0;
            
            Stack stack = new Stack();
            for (int i = 0; i < matrix.Length; i++)
            {
                // Under the Local setting every element is kept; otherwise repeats are skipped.
                // count tracks kept elements, not images, because one element may render as
                // several images.
                if (LangSelection.sysset_ISO == SysSettings.Local || !Repeat(i))
                {
                    EquImage[] image = MatrixToEI((TMatrix)matrix[i]);
                    for (int j = 0; j < image.Length; j++)
                    {
                        stack.Push(image[j]);
                    }
                    count++;
                }
            }

            // Three extra slots at the end hold the count, the 1 and the Sys function. Popping
            // from the top index down puts the images back in push order.
            EquImage[] result = new EquImage[stack.Count + 3];
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                result[i] = (EquImage)stack.Pop();
            }

            result[result.Length - 3] = new EquImage(count.ToString(), EquType.Operand);
            result[result.Length - 2] = new EquImage("1", EquType.Operand);
            // The operands come before the function. Its last argument, count + 2, covers the kept
            // elements plus the two operands just placed.
            result[result.Length - 1] = new EquImage(torronex.Function.Sys, EquType.Function, count + 2);

            return result;
        }

        /// <summary>
        /// Example with separator s: {2, 3} gives Sys + "(2s3s2s1)". Outside Local, {2, 2} keeps
        /// one element, and count 1 returns "2" with the trailing separator trimmed.
        /// </summary>
        public override string ToString()
        {
            if (matrix.Length == 1)
            {
                return matrix[0].ToString();
            }
            int count = 0;
            string result = "";
            for (int i = 0; i < matrix.Length; i++)
            {
                if (LangSelection.sysset_ISO == SysSettings.Local || !Repeat(i))
                {
                    result += matrix[i].ToString() + LangSelection.fun;
                    count++;
                }
            }
            if (count == 1)
            {
                return result.TrimEnd(LangSelection.fun);
            }
            return torronex.Function.Sys + "(" + result + count + LangSelection.fun + "1)";
        }

        #region Implicit Converter
        public static implicit operator TSystem(double value)
        {
            return new TSystem(value);
        }

        public static implicit operator TSystem(TDouble value)
        {
            return new TSystem(value);
        }

        public static implicit operator TSystem(TDrob value)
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

        public static implicit operator TSystem(TMatrix value)
        {
            return new TSystem(value);
        }

        /// <summary>
        /// Handles TDouble, TDrob, TComplex, TMatrix and TSystem payloads, and any other payload
        /// throws UnknownDataType. A TSystem payload is returned as it is; the others become
        /// one-element sets.
        /// </summary>
        public static implicit operator TSystem(TNumber value)
        {
            if (value.obj is TDouble)
            {
                return (TSystem)(TDouble)value.obj;
            }
            if (value.obj is TDrob)
            {
                return (TSystem)(TDrob)value.obj;
            }
            if (value.obj is TComplex)
            {
                return (TSystem)(TComplex)value.obj;
            }
            if (value.obj is TMatrix)
            {
                return (TSystem)(TMatrix)value.obj;
            }
            if (value.obj is TSystem)
            {
                return (TSystem)value.obj;
            }
            throw new SSException(Error.UnknownDataType);
        }

        #endregion

        #region Operators

        /// <summary>
        /// Each operator routes to its static helper, so arithmetic builds the cartesian results
        /// above and == compares element-wise.
        /// </summary>
        public static TNumber operator +(TSystem c1, TSystem c2)
        {
            return Add(c1, c2);
        }

        public static TNumber operator -(TSystem c1, TSystem c2)
        {
            return Subtract(c1, c2);
        }

        public static TNumber operator *(TSystem c1, TSystem c2)
        {
            return Multiply(c1, c2);
        }

        public static TNumber operator /(TSystem c1, TSystem c2)
        {
            return Divide(c1, c2);
        }

        public static bool operator ==(TSystem c1, TSystem c2)
        {
            return IsEqual(c1, c2);
        }

        public static bool operator !=(TSystem c1, TSystem c2)
        {
            return IsNotEqual(c1, c2);
        }

        #endregion
    }
   
}
