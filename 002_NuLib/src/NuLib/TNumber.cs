/*
 * Wraps a single value held in obj, which is one of TDouble, TDrob, TInfinity, TComplex, TMatrix
 * or TSystem, and routes each numeric operation to that value's class through chains of runtime
 * type tests. Values entering through the constructors or the implicit conversions are collapsed
 * to a simpler kind where the code allows: a TDrob whose den.D is 1 becomes its num, a TInfinity
 * of kind InfType.val becomes a TDouble or TDrob, a TComplex with a finite zero Im becomes its Re,
 * and a one-element TSystem becomes a TDouble. The binary operators, Power and Log first widen
 * both operands to a shared type, broadly in the order TDouble, TDrob, TInfinity, TComplex,
 * TMatrix, TSystem, and then call that type's own operation. Unsupported kinds or pairs end in an
 * SSException carrying an Error code. Polyroots2 builds closed-form roots for degrees one to four
 * purely from these operators, and calls itself to drop leading zeros and to solve the quartic's
 * helper equations.
 */
using torronex;

namespace NuLib {

public class TNumber {

    /// <summary>
    /// The wrapped value; every method below tests its runtime type with an is-chain and casts to
    /// match. It is null only after the two-TNumber constructor gets a pair it cannot combine, and
    /// a null obj matches none of the is-tests, so the dispatching methods fall through to their
    /// SSException.
    /// </summary>
    public object obj;

    /// <summary>
    /// A TDouble is stored exactly as given, with no collapse step, unlike the TDrob, TInfinity,
    /// TComplex and TSystem constructors.
    /// </summary>
    public TNumber(TDouble D) {
        obj = D;
    }
    /// <summary>
    /// Also the constructor reached by the int conversion below, since an int argument picks the
    /// double overload.
    /// </summary>
    public TNumber(double D) : this(new TDouble(D)) {}

    /// <summary>
    /// A TDrob whose den.D is exactly 1 is stored as its num, so 5/1 becomes a plain value and
    /// later dispatch sees no TDrob; 3/4 keeps its den of 4 and is stored as a TDrob.
    /// </summary>
    public TNumber(TDrob D) {
        if (D.den.D == 1) {
            obj = D.num;
        } else {
            obj = D;
        }
    }
    /// <summary>
    /// A den.D of 1 yields a TDouble built from num, and any other den, 0 included, is handed to
    /// new TDrob(num, den) with no reduction or check here. For example (6, 1) gives the TDouble 6
    /// and (3, 4) gives a TDrob.
    /// </summary>
    public TNumber(TDouble num, TDouble den) {
        if (den.D == 1) {
            obj = new TDouble(num);
        } else {
            obj = new TDrob(num, den);
        }
    }
    /// <summary>
    /// Raw doubles are wrapped in TDouble first, so the den.D == 1 test above decides between
    /// TDouble and TDrob.
    /// </summary>
    public TNumber(double num, double den) : this(new TDouble(num), new TDouble(den)) {}

    /// <summary>
    /// The TInfinity is built straight from the kind, so even InfType.val is kept as a TInfinity
    /// here and skips the collapse done by the TInfinity constructor below.
    /// </summary>
    public TNumber(InfType D) {
        obj = new TInfinity(D);
    }

    /// <summary>
    /// A TInfinity of kind InfType.val is rebuilt from its num and den through the two-part
    /// constructor, so it ends up as a TDouble when den.D is 1 and as a TDrob otherwise; the object
    /// built there only lends its obj. Every other kind is stored unchanged.
    /// </summary>
    public TNumber(TInfinity value) {
        if (value.inf == InfType.val) {
            TNumber c = new TNumber(value.num, value.den);
            obj = c.obj;
            return;
        }
        obj = value;
    }

    /// <summary>
    /// When Im has kind InfType.val and Im.num.D is 0, the value is rebuilt from Re through the
    /// constructor for Re's own type, which then applies that type's collapse rules; only that
    /// type's obj is kept. An Im of any other kind, or with a non-zero num, keeps the TComplex.
    /// </summary>
    public TNumber(TComplex value) {
        if (value.Im.inf == InfType.val && value.Im.num.D == 0) {
            TNumber c = new TNumber(value.Re);
            obj = c.obj;
            return;
        }
        obj = value;
    }
    /// <summary>
    /// The pair is built into a TComplex first so it passes the collapse above; a zero Im therefore
    /// gives back only Re.
    /// </summary>
    public TNumber(TDrob Re, TDrob Im) : this(new TComplex(Re, Im)) {}

    /// <summary>
    /// Matrices are stored as given with no shape checks, and a 1x1 matrix is not reduced to its
    /// element.
    /// </summary>
    public TNumber(TMatrix value) {
        obj = value;
    }
    /// <summary>
    /// A TSystem whose matrix array holds exactly one element collapses to that element cast to
    /// TDouble and then goes through the TDouble constructor; longer arrays are stored unchanged.
    /// </summary>
    public TNumber(TSystem value) {
        if (value.matrix.Length == 1) {
            TNumber c = new TNumber((TDouble)value.matrix[0]);
            obj = c.obj;
            return;
        }
        obj = value;
    }

    /// <summary>
    /// Joins two real parts into one value. If c2 equals 0 under operator ==, c1's TDouble, TDrob
    /// or TInfinity is rebuilt into obj, so (3, 0) gives the TDouble 3. Otherwise both sides must
    /// be TDouble, TDrob or TInfinity: the narrower one is cast up to the later kind in that order
    /// and the pair becomes a TComplex, so (3, 4) gives TComplex(3, 4) and (1/2, 4) a TComplex of
    /// two TDrob values. Any other kind on either side leaves obj null and nothing is thrown.
    /// </summary>
    public TNumber(TNumber c1, TNumber c2) {
        // (TNumber)0 goes through the int conversion to a TDouble 0, so this is the value
        // comparison of operator ==, not a reference test; a c2 of an unlisted kind makes that
        // operator throw.
        if (c2 == (TNumber)0) {
            if (c1.obj is TDouble) {
                obj = new TDouble((TDouble)c1.obj);
                return;
            } else if (c1.obj is TDrob) {
                obj = new TDrob((TDrob)c1.obj);
                return;
            } else if (c1.obj is TInfinity) {
                obj = new TInfinity((TInfinity)c1.obj);
                return;
            }
            // A TComplex, TMatrix or TSystem c1 with a zero c2 is not converted, and obj is set to
            // null here rather than raising an error.
            obj = null;
            return;
        } else {
            if (c1.obj is TDouble) {
                if (c2.obj is TDouble) {
                    obj = new TComplex((TDouble)c1.obj, (TDouble)c2.obj);
                    return;
                } else if (c2.obj is TDrob) {
                    // The TDouble real side is widened to TDrob so that both halves of the
                    // TComplex share one type.
                    obj = new TComplex((TDrob)(TDouble)c1.obj, (TDrob)c2.obj);
                    return;
                } else if (c2.obj is TInfinity) {
                    // Both sides are widened to TInfinity because c2 is infinite; the TComplex
                    // then holds two TInfinity parts.
                    obj = new TComplex((TInfinity)(TDouble)c1.obj, (TInfinity)c2.obj);
                    return;
                }
            } else if (c1.obj is TDrob) {
                if (c2.obj is TDouble) {
                    obj = new TComplex((TDrob)c1.obj, (TDrob)(TDouble)c2.obj);
                    return;
                } else if (c2.obj is TDrob) {
                    obj = new TComplex((TDrob)c1.obj, (TDrob)c2.obj);
                    return;
                } else if (c2.obj is TInfinity) {
                    obj = new TComplex((TInfinity)(TDrob)c1.obj, (TInfinity)c2.obj);
                    return;
                }
            } else if (c1.obj is TInfinity) {
                if (c2.obj is TDouble) {
                    obj = new TComplex((TInfinity)c1.obj, (TInfinity)(TDouble)c2.obj);
                    return;
                } else if (c2.obj is TDrob) {
                    obj = new TComplex((TInfinity)c1.obj, (TInfinity)(TDrob)c2.obj);
                    return;
                } else if (c2.obj is TInfinity) {
                    obj = new TComplex((TInfinity)c1.obj, (TInfinity)c2.obj);
                    return;
                }
            }
            // Reached when either side is a TComplex, TMatrix or TSystem or has a null obj;
            // callers must test obj for null, because no exception marks the failure.
            obj = null;
            return;
        }
    }

    /// <summary>
    /// Equals and GetHashCode keep object's reference identity, while operator == below compares
    /// values. Two separate TNumber objects holding equal values are therefore == but not Equals,
    /// and hash-based collections treat them as different keys.
    /// </summary>
    public override bool Equals(object obj) {
        return base.Equals(obj);
    }
    public override int GetHashCode() {
        return base.GetHashCode();
    }

    /// <summary>
    /// Widens the base and the exponent to the later of their two kinds in the order TDouble,
    /// TDrob, TInfinity, TComplex, TMatrix, TSystem, rebuilds the base as that type and calls its
    /// Power. So 2 ^ (1/2) runs as TDrob.Power, a real base with a TComplex exponent runs as
    /// TComplex.Power, and any TMatrix exponent with a scalar base runs as TMatrix.Power.
    /// </summary>
    public TNumber Power(TNumber value) {
        if (obj is TDouble) {
            if (value.obj is TDouble) {
                TDouble Z = new TDouble((TDouble)obj);
                // Same-kind TDouble powers keep the exponent as a TNumber, so TDouble.Power sees
                // it unconverted.
                return Z.Power(value);
            } else if (value.obj is TDrob) {
                // The base is lifted to TDrob, and the exponent is cast to TDrob too, because
                // TDrob.Power is called with a TDrob here.
                TDrob Z = new TDrob((TDrob)((TDouble)obj));
                return Z.Power((TDrob)value);
            } else if (value.obj is TInfinity) {
                // A finite base with an infinite exponent is handled by TInfinity.Power, which
                // receives the exponent still wrapped.
                TInfinity Z = new TInfinity((TDouble)obj);
                return Z.Power(value);
            } else if (value.obj is TComplex) {
                TComplex Z = new TComplex((TComplex)((TDouble)obj));
                return Z.Power(value);
            } else if (value.obj is TMatrix) {
                TMatrix Z = new TMatrix((TDouble)obj);
                return Z.Power(value);
            } else if (value.obj is TSystem) {
                TSystem Z = new TSystem((TDouble)obj);
                // Whenever either side is a TSystem, both become TSystem; this row and the TSystem
                // block below cast the exponent to TSystem before the call.
                return Z.Power((TSystem)value);
            }
        } else if (obj is TDrob) {
            if (value.obj is TDouble) {
                TDrob Z = new TDrob((TDrob)obj);
                // A TDouble exponent on a TDrob base is cast to TDrob, so both branches here end
                // in the same TDrob.Power call.
                return Z.Power((TDrob)value);
            } else if (value.obj is TDrob) {
                TDrob Z = new TDrob((TDrob)obj);
                return Z.Power((TDrob)value);
            } else if (value.obj is TInfinity) {
                TInfinity Z = new TInfinity((TDrob)obj);
                return Z.Power(value);
            } else if (value.obj is TComplex) {
                TComplex Z = new TComplex((TComplex)((TDrob)obj));
                return Z.Power(value);
            } else if (value.obj is TMatrix) {
                TMatrix Z = new TMatrix((TDrob)obj);
                return Z.Power(value);
            } else if (value.obj is TSystem) {
                TSystem Z = new TSystem((TDrob)obj);
                return Z.Power((TSystem)value);
            }
        } else if (obj is TInfinity) {
            if (value.obj is TDouble) {
                // An infinite base keeps TInfinity for every real exponent, whether TDouble, TDrob
                // or TInfinity, and only widens further for TComplex, TMatrix or TSystem
                // exponents.
                TInfinity Z = new TInfinity((TInfinity)obj);
                return Z.Power(value);
            } else if (value.obj is TDrob) {
                TInfinity Z = new TInfinity((TInfinity)obj);
                return Z.Power(value);
            } else if (value.obj is TInfinity) {
                TInfinity Z = new TInfinity((TInfinity)obj);
                return Z.Power(value);
            } else if (value.obj is TComplex) {
                TComplex Z = new TComplex((TComplex)((TInfinity)obj));
                return Z.Power(value);
            } else if (value.obj is TMatrix) {
                TMatrix Z = new TMatrix((TInfinity)obj);
                return Z.Power(value);
            } else if (value.obj is TSystem) {
                TSystem Z = new TSystem((TInfinity)obj);
                return Z.Power((TSystem)value);
            }
        } else if (obj is TComplex) {
            if (value.obj is TDouble) {
                TComplex Z = new TComplex((TComplex)obj);
                return Z.Power(value);
            } else if (value.obj is TDrob) {
                TComplex Z = new TComplex((TComplex)obj);
                return Z.Power(value);
            } else if (value.obj is TInfinity) {
                TComplex Z = new TComplex((TComplex)obj);
                return Z.Power(value);
            } else if (value.obj is TComplex) {
                TComplex Z = new TComplex((TComplex)obj);
                return Z.Power(value);
            } else if (value.obj is TMatrix) {
                TMatrix Z = new TMatrix((TComplex)obj);
                return Z.Power(value);
            } else if (value.obj is TSystem) {
                TSystem Z = new TSystem((TComplex)obj);
                return Z.Power((TSystem)value);
            }
        } else if (obj is TMatrix) {
            if (value.obj is TDouble) {
                // A matrix base keeps TMatrix for every exponent except TSystem, so scalar,
                // complex and matrix exponents all go to TMatrix.Power.
                TMatrix Z = new TMatrix((TMatrix)obj);
                return Z.Power(value);
            } else if (value.obj is TDrob) {
                TMatrix Z = new TMatrix((TMatrix)obj);
                return Z.Power(value);
            } else if (value.obj is TInfinity) {
                TMatrix Z = new TMatrix((TMatrix)obj);
                return Z.Power(value);
            } else if (value.obj is TComplex) {
                TMatrix Z = new TMatrix((TMatrix)obj);
                return Z.Power(value);
            } else if (value.obj is TMatrix) {
                TMatrix Z = new TMatrix((TMatrix)obj);
                return Z.Power(value);
            } else if (value.obj is TSystem) {
                TSystem Z = new TSystem((TMatrix)obj);
                return Z.Power((TSystem)value);
            }
        } else if (obj is TSystem) {
            if (value.obj is TDouble) {
                TSystem Z = new TSystem((TSystem)obj);
                return Z.Power((TSystem)value);
            } else if (value.obj is TDrob) {
                TSystem Z = new TSystem((TSystem)obj);
                return Z.Power((TSystem)value);
            } else if (value.obj is TInfinity) {
                TSystem Z = new TSystem((TSystem)obj);
                return Z.Power((TSystem)value);
            } else if (value.obj is TComplex) {
                TSystem Z = new TSystem((TSystem)obj);
                return Z.Power((TSystem)value);
            } else if (value.obj is TMatrix) {
                TSystem Z = new TSystem((TSystem)obj);
                return Z.Power((TSystem)value);
            } else if (value.obj is TSystem) {
                TSystem Z = new TSystem((TSystem)obj);
                return Z.Power((TSystem)value);
            }
        }
        // Reached when either obj is null or of an unlisted type.
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// Only a pair of TMatrix values is accepted; any other mix, even two scalars, raises
    /// IncorrectSize.
    /// </summary>
    public TNumber VMultiplication(TNumber value) {
        if (obj is TMatrix && value.obj is TMatrix) {
            return (TNumber)((TMatrix)obj).VMultiplication((TMatrix)value.obj);
        }
        throw new SSException(Error.IncorrectSize);
    }
    /// <summary>
    /// Solves the polynomial whose coefficients fill one column, highest power first, so [a; b; c]
    /// means a x² + b x + c. Two to five rows give degree one to four, and the result is a column
    /// holding one root per degree. Each step uses TNumber's operators and casts coefficients to
    /// TComplex, so the kinds accepted follow those operators.
    /// </summary>
    public TNumber Polyroots2() {
        if (obj is TMatrix) {
            // The coefficient column held in the field obj.
            TMatrix coeffs = (TMatrix)this.obj;
            // The shape test needs exactly one column and 2 to 5 rows. A one-row column, a wider
            // matrix or 6 or more rows falls through to InvalidArgument, as does a receiver that
            // is not a TMatrix.
            if (coeffs.unit.GetLength(1) == 1 && coeffs.unit.GetLength(0) > 1 && coeffs.unit.GetLength(0) < 6) {
                // A leading coefficient whose TComplex form has Re.num.D and Im.num.D both 0 is
                // dropped and the shorter column solved instead, so [0; 1; -2] becomes [1; -2]
                // with root 2. Dropping repeats through the recursion; if only one row is left, as
                // from [0; 0] or [0; 5], the shape test throws InvalidArgument.
                if (((TComplex)coeffs.unit[0, 0]).Re.num.D == 0 && ((TComplex)coeffs.unit[0, 0]).Im.num.D == 0) {
                    // The new column is one row shorter and is filled from row 1 of the old one
                    // downward.
                    TMatrix rest = new TMatrix(new TNumber[coeffs.unit.GetLength(0) - 1, 1]);
                    for (int i = 0; i < rest.unit.GetLength(0); i++) {
                        rest.unit[i, 0] = coeffs.unit[i + 1, 0];
                    }
                    return new TNumber(rest).Polyroots2();
                //Линейное уравнение
                } else if (coeffs.unit.GetLength(0) == 2) {
                    TMatrix roots = new TMatrix(new TNumber[1, 1]);
                    // The root of a x + b is -b/a, computed as 0 minus b/a; [2; 4] gives -2. The
                    // leading-zero test above leaves a as non-zero here.
                    roots.unit[0, 0] = (TNumber)0-coeffs.unit[1, 0] / coeffs.unit[0, 0];
                    return (TNumber)roots;
                //Квадратное уравнение
                } else if (coeffs.unit.GetLength(0) == 3) {
                    TMatrix roots = new TMatrix(new TNumber[2, 1]);
                    // D is the square root of b² - 4ac, taken as a TComplex raised to the TDrob
                    // 1/2. For x² - 3x + 2, coefficients [1; -3; 2], it is sqrt(9 - 8) = 1.
                    TComplex D = (TComplex)new TComplex((TComplex)((coeffs.unit[1, 0] * coeffs.unit[1, 0]) - (TNumber)4 * coeffs.unit[0, 0] * coeffs.unit[2, 0])).Power((TNumber)new TDrob(1, 2));
                    // Row 0 takes the plus branch of the quadratic formula and row 1 the minus
                    // branch; for x² - 3x + 2 they are (3 + 1)/2 = 2 and (3 - 1)/2 = 1, in that
                    // order.
                    roots.unit[0, 0] = ((TNumber)0-coeffs.unit[1, 0] + (TNumber)D) / ((TNumber)2 * coeffs.unit[0, 0]);
                    roots.unit[1, 0] = ((TNumber)0-coeffs.unit[1, 0] - (TNumber)D) / ((TNumber)2 * coeffs.unit[0, 0]);
                    return (TNumber)roots;
                //Кубическое уравнение
                } else if (coeffs.unit.GetLength(0) == 4) {
                    TMatrix roots = new TMatrix(new TNumber[3, 1]);
                    // q² is 3(4ac³ - b²c² + 27a²d² - 18abcd + 4b³d), which is -3 times the cubic's
                    // discriminant 18abcd - 4b³d + b²c² - 4ac³ - 27a²d². For x³ - 1, with a = 1, b
                    // = c = 0 and d = -1, the bracket is 27, so q = sqrt(81) = 9.
                    TComplex q = (TComplex)new TComplex((TComplex)(3 * (4 * coeffs.unit[0, 0] * coeffs.unit[2, 0] * coeffs.unit[2, 0] * coeffs.unit[2, 0] - coeffs.unit[1, 0] * coeffs.unit[1, 0] * coeffs.unit[2, 0] * coeffs.unit[2, 0] + coeffs.unit[0, 0] * coeffs.unit[3, 0] * (27 * coeffs.unit[0, 0] * coeffs.unit[3, 0] - 18 * coeffs.unit[1, 0] * coeffs.unit[2, 0]) + 4 * coeffs.unit[3, 0] * coeffs.unit[1, 0] * coeffs.unit[1, 0] * coeffs.unit[1, 0]))).Power((TNumber)new TDrob(1, 2));
                    // q takes the sign that keeps 12a(3bc - 9ad + q) - 8b³ away from zero: with +q
                    // it is (nearly) zero for x³ + 1 or x³ + 8, and r below divides by its root p.
                    TComplex k = (TComplex)(12 * coeffs.unit[0, 0] * (3 * coeffs.unit[1, 0] * coeffs.unit[2, 0] - 9 * coeffs.unit[0, 0] * coeffs.unit[3, 0]) - 8 * coeffs.unit[1, 0] * coeffs.unit[1, 0] * coeffs.unit[1, 0]);
                    // For x³ - 1, k = 12·(0 + 9) = 108, so k + 12aq = 216 and k - 12aq = 0; 216 is
                    // not smaller than 0, so q keeps its sign of +9. The test compares Abs values,
                    // so it also works when both sums are complex.
                    if (((TComplex)((TNumber)k + 12 * coeffs.unit[0, 0] * (TNumber)q)).Abs() < ((TComplex)((TNumber)k - 12 * coeffs.unit[0, 0] * (TNumber)q)).Abs()) q = (TComplex)((TNumber)0 - (TNumber)q);
                    // p is the complex cube root of 12a(3bc - 9ad + q) - 8b³ = k + 12aq. For x³ - 1
                    // this is cbrt(12 · 18) = cbrt(216) = 6.
                    TComplex p = (TComplex)new TComplex((TComplex)((TNumber)k + 12 * coeffs.unit[0, 0] * (TNumber)q)).Power((TNumber)new TDrob(1, 3));
                    // r is the first root. It equals (p/2 - 2(3ac - b²)/p - b) / (3a). p is zero
                    // only for a triple root, where 3ac - b² is zero too and the root is -b/(3a).
                    // For x³ - 1 it is (6/2 - 0 - 0) / 3 = 1.
                    TComplex r = (TComplex)((p / (TComplex)2 - (p.Re.num.D == 0 && p.Im.num.D == 0 ? (TNumber)0 : 2 * (3 * coeffs.unit[2, 0] * coeffs.unit[0, 0] - coeffs.unit[1, 0] * coeffs.unit[1, 0]) / ((TNumber)p)) - coeffs.unit[1, 0]) / (3 * coeffs.unit[0, 0]));
                    // Dividing the cubic by (x - r) leaves a x² + t x + (c + t·r), where r is the
                    // first root. t = b + a·r is that quadratic's middle coefficient; for x³ - 1,
                    // t = 1.
                    TComplex t = (TComplex)(coeffs.unit[1, 0] + coeffs.unit[0, 0] * (TNumber)r);
                    // z is the square root of the remaining quadratic's discriminant, t² - 4a(c +
                    // t·r), which needs no division, so a root r of 0 (as for x³) is fine. For
                    // x³ - 1 it is sqrt(1 - 4) = sqrt(-3).
                    TComplex z = (TComplex)new TComplex((TComplex)(t * t - 4 * coeffs.unit[0, 0] * (coeffs.unit[2, 0] + (TNumber)t * (TNumber)r))).Power((TNumber)new TDrob(1, 2));
                    // The first root r fills row 0, and the two roots of the leftover quadratic
                    // fill rows 1 and 2. For x³ every step is 0: q, k and p are 0, r is 0, t is 0
                    // and z is 0, so all three rows hold 0.
                    roots.unit[0, 0] = ((TNumber)r);
                    // The other two roots come from the quadratic formula on a x² + t x + (c + t·r).
                    // For x³ - 1 they are (-1 ± i√3) / 2, completing 1 and the two complex cube
                    // roots of unity.
                    roots.unit[1, 0] = ((TNumber)0-(TNumber)t + (TNumber)z) / ((TNumber)2 * coeffs.unit[0, 0]);
                    // The minus branch of the same formula; with z = 0 the two quadratic roots
                    // coincide.
                    roots.unit[2, 0] = ((TNumber)0-(TNumber)t - (TNumber)z) / ((TNumber)2 * coeffs.unit[0, 0]);
                    return (TNumber)roots;
                //Биквадратное уравнение
                } else if (coeffs.unit.GetLength(0) == 5) {
                    // Dividing each coefficient by a gives the monic form x⁴ + p1 x³ + p2 x² + p3
                    // x + p4; a is non-zero after the leading-zero step. For x⁴ - 1 they are 0, 0,
                    // 0 and -1.
                    TComplex p1 = (TComplex)(coeffs.unit[1, 0] / coeffs.unit[0, 0]);
                    TComplex p2 = (TComplex)(coeffs.unit[2, 0] / coeffs.unit[0, 0]);
                    TComplex p3 = (TComplex)(coeffs.unit[3, 0] / coeffs.unit[0, 0]);
                    TComplex p4 = (TComplex)(coeffs.unit[4, 0] / coeffs.unit[0, 0]);
                    // Substituting x = y - p1/4 turns the monic quartic into y⁴ + P y² + Q y + R,
                    // and R1, R2, R3 are the negated coefficients: R1 = -P, R2 = -Q, R3 = -R. For
                    // x⁴ - 1 they come to 0, 0 and 1.
                    TComplex R1 = (TComplex)(3 * (TNumber)p1 * (TNumber)p1 / 8 - (TNumber)p2);
                    TComplex R2 = (TComplex)((TNumber)p2 * (TNumber)p1 / 2 - (TNumber)p3 - (TNumber)p1 * (TNumber)p1 * (TNumber)p1 / 8);
                    TComplex R3 = (TComplex)(3 * (TNumber)p1 * (TNumber)p1 * (TNumber)p1 * (TNumber)p1 / 256 - (TNumber)p4 + (TNumber)p3 * (TNumber)p1 / 4 - (TNumber)p2 * (TNumber)p1 * (TNumber)p1 / 16);
                    // The resolvent cubic 8U³ + 4R1 U² + 8R3 U + (4R1R3 - R2²) is solved through
                    // the cubic branch of this method; any of its roots lets the quartic split
                    // into the two quadratics below. For x⁴ - 1 it is 8U³ + 8U, with roots 0, i
                    // and -i.
                    TMatrix A0 = (TMatrix)(new TNumber(new TMatrix(new TNumber[,] { { 8 }, { (TComplex)4 * R1 }, { (TComplex)8 * R3 }, { (TNumber)4 * (TNumber)R1 * (TNumber)R3 - (TNumber)R2 * (TNumber)R2 } })).Polyroots2());
                    TComplex U = null;
                    // v0 = -R1/2 is the U that would make s² = R1 + 2U zero, and s is a divisor in
                    // R2/(2s) below, so that root must be avoided.
                    TComplex v0 = (TComplex)((TNumber)0 - R1 / (TComplex)2);
                    for (int i = 0; i < 3; i++) {
                        // A root is chosen as soon as any one of Re.num.D, Re.den.D, Im.num.D or
                        // Im.den.D differs from v0's. For x⁴ - 1, v0 is 0, so the root 0 is passed
                        // over and the first of i and -i found is used.
                        if (((TComplex)A0.unit[i, 0]).Re.num.D != v0.Re.num.D || ((TComplex)A0.unit[i, 0]).Re.den.D != v0.Re.den.D || ((TComplex)A0.unit[i, 0]).Im.num.D != v0.Im.num.D || ((TComplex)A0.unit[i, 0]).Im.den.D != v0.Im.den.D) {
                            U = (TComplex)A0.unit[i, 0];
                            break;
                        }
                    }
                    // If all three roots equal v0, U stays null and SolvEqu is thrown. The
                    // (object) cast makes this a plain reference test that bypasses any ==
                    // operator on TComplex.
                    if ((object)U == null) throw new SSException(Error.SolvEqu);
                    // s² = R1 + 2U, and s is non-zero because U differs from v0.
                    TComplex s = (TComplex)((TNumber)R1 + 2 * (TNumber)U).Power(new TNumber(new TDrob(1, 2)));
                    // The quadratics y² - s y + (R2/(2s) + U) and y² + s y + (U - R2/(2s))
                    // multiply to y⁴ - R1 y² + R2 y + U² - R2²/(4s²). When U solves the resolvent
                    // this equals the shifted quartic at -y, so each root y maps back to x = -(y +
                    // p1/4). That is why p1/4 is added to each returned column and the sum is
                    // subtracted from 0.
                    TMatrix A1 = (TMatrix)(0 - (new TNumber(new TMatrix(new TNumber[,] { { (TNumber)1 }, { (TComplex)0 - s }, { (TNumber)R2 / ((TComplex)2 * s) + (TNumber)U } })).Polyroots2() + p1 / (TComplex)4));
                    // The second factor differs only in the sign of s and of R2/(2s), so it gives
                    // the other two roots.
                    TMatrix A2 = (TMatrix)(0 - (new TNumber(new TMatrix(new TNumber[,] { { (TNumber)1 }, { (TNumber)s }, { (TNumber)U - (TNumber)R2 / ((TComplex)2 * s) } })).Polyroots2() + p1 / (TComplex)4));
                    // The result is a four-row column holding A1's two roots and then A2's two,
                    // taken from the single-column results of the two recursive calls.
                    return (TNumber)new TMatrix(new TNumber[,] { { A1.unit[0, 0] }, { A1.unit[1, 0] }, { A2.unit[0, 0] }, { A2.unit[1, 0] } });
                }
            }
        }
        // Reached by non-matrix receivers, by a bad shape, and by any recursive call whose column
        // ends up too short.
        throw new SSException(Error.InvalidArgument);
    }
    /// <summary>
    /// The receiver and c2 must both be single columns of equal length, at least 2 rows. pnt must
    /// be a real TDouble or TDrob. The receiver's entries go to vx and c2's go to vy in row
    /// order; the loop runs backwards but fills by index. An unusable pnt is IncorrectArg, and any
    /// other shape or kind is IncorrectValue.
    /// </summary>
    public TNumber Linterp(TNumber c2, TNumber pnt) {
        // pnt is checked before the shapes, so a bad point throws IncorrectArg even when the
        // matrices are also unusable.
        if (!(pnt.obj is TDouble || pnt.obj is TDrob)) {
            throw new SSException(Error.IncorrectArg);
        }
        if (obj is TMatrix && c2.obj is TMatrix) {
            TMatrix c1 = (TMatrix)obj;
            TMatrix c2_ = (TMatrix)c2.obj;
            if (c1.unit.GetLength(1) == 1 && c2_.unit.GetLength(1) == 1 && c1.unit.GetLength(0) > 1 && c1.unit.GetLength(0) == c2_.unit.GetLength(0)) {
                double[] vx = new double[c1.unit.GetLength(0)];
                double[] vy = new double[c2_.unit.GetLength(0)];
                for (int i = vx.Length - 1; i >= 0 ; i--) {
                    vx[i] = c1.unit[i, 0].ToDouble();
                    vy[i] = c2_.unit[i, 0].ToDouble();
                }
                // TMatrix.Linterp is called on the receiver's own matrix and also gets the
                // receiver's values as vx; pnt arrives as a plain double.
                return ((TMatrix)obj).Linterp(vx, vy, pnt.ToDouble());
            }
        }
        throw new SSException(Error.IncorrectValue);
    }
    /// <summary>
    /// Uses the same checks and conversion as Linterp: pnt must be a TDouble or TDrob, and both
    /// arguments must be single columns of equal length with at least 2 rows. Only the final call
    /// differs, going to TMatrix.Cinterp.
    /// </summary>
    public TNumber Cinterp(TNumber c2, TNumber pnt) {
        if (!(pnt.obj is TDouble || pnt.obj is TDrob)) {
            throw new SSException(Error.IncorrectArg);
        }
        if (obj is TMatrix && c2.obj is TMatrix) {
            TMatrix c1 = (TMatrix)obj;
            TMatrix c2_ = (TMatrix)c2.obj;
            if (c1.unit.GetLength(1) == 1 && c2_.unit.GetLength(1) == 1 && c1.unit.GetLength(0) > 1 && c1.unit.GetLength(0) == c2_.unit.GetLength(0)) {
                double[] vx = new double[c1.unit.GetLength(0)];
                double[] vy = new double[c2_.unit.GetLength(0)];
                for (int i = vx.Length - 1; i >= 0 ; i--) {
                    vx[i] = c1.unit[i, 0].ToDouble();
                    vy[i] = c2_.unit[i, 0].ToDouble();
                }
                return ((TMatrix)obj).Cinterp(vx, vy, pnt.ToDouble());
            }
        }
        throw new SSException(Error.IncorrectValue);
    }
    /// <summary>
    /// Same checks and conversion as Linterp and Cinterp; the doubles are handed to
    /// TMatrix.Ainterp.
    /// </summary>
    public TNumber Ainterp(TNumber c2, TNumber pnt) {
        if (!(pnt.obj is TDouble || pnt.obj is TDrob)) {
            throw new SSException(Error.IncorrectArg);
        }
        if (obj is TMatrix && c2.obj is TMatrix) {
            TMatrix c1 = (TMatrix)obj;
            TMatrix c2_ = (TMatrix)c2.obj;
            if (c1.unit.GetLength(1) == 1 && c2_.unit.GetLength(1) == 1 && c1.unit.GetLength(0) > 1 && c1.unit.GetLength(0) == c2_.unit.GetLength(0)) {
                double[] vx = new double[c1.unit.GetLength(0)];
                double[] vy = new double[c2_.unit.GetLength(0)];
                for (int i = vx.Length - 1; i >= 0 ; i--) {
                    vx[i] = c1.unit[i, 0].ToDouble();
                    vy[i] = c2_.unit[i, 0].ToDouble();
                }
                return ((TMatrix)obj).Ainterp(vx, vy, pnt.ToDouble());
            }
        }
        throw new SSException(Error.IncorrectValue);
    }
    /// <summary>
    /// Only a TMatrix can be reversed; a TSystem or scalar throws NotArray.
    /// </summary>
    public TNumber Reverse() {
        if (obj is TMatrix) {
            return (TNumber)((TMatrix)obj).Reverse();
        }
        throw new SSException(Error.NotArray);
    }
    /// <summary>
    /// A non-matrix throws IncorrectValue here, where Reverse throws NotArray.
    /// </summary>
    public TNumber Sort() {
        if (obj is TMatrix) {
            return (TNumber)((TMatrix)obj).Sort();
        }
        throw new SSException(Error.IncorrectValue);
    }
    /// <summary>
    /// ind counts from 1 and must be a TDouble; the (int) cast truncates toward zero before 1 is
    /// subtracted, so 3 selects index 2 and 2.7 selects index 1. A TDrob index such as 5/2 is
    /// refused with InvalidArgument.
    /// </summary>
    public TNumber RSort(TNumber ind) {
        if (obj is TMatrix) {
            if (!(ind.obj is TDouble)) {
                throw new SSException(Error.InvalidArgument);
            }
            return (TNumber)((TMatrix)obj).RSort((int)ind.ToDouble() - 1);
        }
        throw new SSException(Error.NotArray);
    }
    /// <summary>
    /// Same index rule as RSort, applied to a column.
    /// </summary>
    public TNumber CSort(TNumber ind) {
        if (obj is TMatrix) {
            if (!(ind.obj is TDouble)) {
                throw new SSException(Error.InvalidArgument);
            }
            return (TNumber)((TMatrix)obj).CSort((int)ind.ToDouble() - 1);
        }
        throw new SSException(Error.NotArray);
    }
    /// <summary>
    /// Only TMatrix is accepted; a TSystem throws NotMatrix, as with Norm1 and NormE below.
    /// </summary>
    public TNumber NormI() {
        if (obj is TMatrix) {
            return ((TMatrix)obj).NormI();
        }
        throw new SSException(Error.NotMatrix);
    }
    public TNumber Norm1() {
        if (obj is TMatrix) {
            return ((TMatrix)obj).Norm1();
        }
        throw new SSException(Error.NotMatrix);
    }
    public TNumber NormE() {
        if (obj is TMatrix) {
            return ((TMatrix)obj).NormE();
        }
        throw new SSException(Error.NotMatrix);
    }
    /// <summary>
    /// A real value becomes a TComplex with a zero second part before TComplex.xy2pol does the
    /// work; TInfinity, TMatrix and TSystem throw IncorrectArgType.
    /// </summary>
    public TNumber xy2pol() {
        if (obj is TDouble) {
            TComplex Z = new TComplex((TDouble)obj, (TDouble)0);
            return Z.xy2pol();
        } else if (obj is TDrob) {
            TComplex Z = new TComplex((TDrob)obj, (TDrob)0);
            return Z.xy2pol();
        } else if (obj is TComplex) {
            return ((TComplex)obj).xy2pol();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Both operands are brought to TComplex form and TComplex.xy2pol(value) produces the result;
    /// the nine branches differ only in how the receiver is cast. TInfinity, TMatrix or TSystem on
    /// either side throws IncorrectType.
    /// </summary>
    public TNumber xy2pol(TNumber value) {
        if (obj is TDouble) {
            if (value.obj is TDouble) {
                TComplex Z = new TComplex((TComplex)(TDouble)obj);
                return Z.xy2pol((TComplex)value);
            } else if (value.obj is TDrob) {
                TComplex Z = new TComplex((TComplex)(TDouble)obj);
                return Z.xy2pol((TComplex)value);
            } else if (value.obj is TComplex) {
                TComplex Z = new TComplex((TComplex)(TDouble)obj);
                return Z.xy2pol((TComplex)value);
            }
        } else if (obj is TDrob) {
            if (value.obj is TDouble) {
                TComplex Z = new TComplex((TComplex)(TDrob)obj);
                return Z.xy2pol((TComplex)value);
            } else if (value.obj is TDrob) {
                TComplex Z = new TComplex((TComplex)(TDrob)obj);
                return Z.xy2pol((TComplex)value);
            } else if (value.obj is TComplex) {
                TComplex Z = new TComplex((TComplex)(TDrob)obj);
                return Z.xy2pol((TComplex)value);
            }
        } else if (obj is TComplex) {
            if (value.obj is TDouble) {
                TComplex Z = new TComplex((TComplex)obj);
                return Z.xy2pol((TComplex)value);
            } else if (value.obj is TDrob) {
                TComplex Z = new TComplex((TComplex)obj);
                return Z.xy2pol((TComplex)value);
            } else if (value.obj is TComplex) {
                TComplex Z = new TComplex((TComplex)obj);
                return Z.xy2pol((TComplex)value);
            }
        }
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// Same dispatch as the two-argument xy2pol, ending in TComplex.pol2xy with both operands in
    /// TComplex form.
    /// </summary>
    public TNumber pol2xy(TNumber value) {
        if (obj is TDouble) {
            if (value.obj is TDouble) {
                TComplex Z = new TComplex((TComplex)(TDouble)obj);
                return Z.pol2xy((TComplex)value);
            } else if (value.obj is TDrob) {
                TComplex Z = new TComplex((TComplex)(TDouble)obj);
                return Z.pol2xy((TComplex)value);
            } else if (value.obj is TComplex) {
                TComplex Z = new TComplex((TComplex)(TDouble)obj);
                return Z.pol2xy((TComplex)value);
            }
        } else if (obj is TDrob) {
            if (value.obj is TDouble) {
                TComplex Z = new TComplex((TComplex)(TDrob)obj);
                return Z.pol2xy((TComplex)value);
            } else if (value.obj is TDrob) {
                TComplex Z = new TComplex((TComplex)(TDrob)obj);
                return Z.pol2xy((TComplex)value);
            } else if (value.obj is TComplex) {
                TComplex Z = new TComplex((TComplex)(TDrob)obj);
                return Z.pol2xy((TComplex)value);
            }
        } else if (obj is TComplex) {
            if (value.obj is TDouble) {
                TComplex Z = new TComplex((TComplex)obj);
                return Z.pol2xy((TComplex)value);
            } else if (value.obj is TDrob) {
                TComplex Z = new TComplex((TComplex)obj);
                return Z.pol2xy((TComplex)value);
            } else if (value.obj is TComplex) {
                TComplex Z = new TComplex((TComplex)obj);
                return Z.pol2xy((TComplex)value);
            }
        }
        throw new SSException(Error.IncorrectType);
    }

    public TNumber Sin() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return num.Sin();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TDouble a = new TDouble(num.ToDouble(false));
            return a.Sin();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.Sin();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.Sin();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Sin();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same dispatch as Sin, ending in each kind's Cos.
    /// </summary>
    public TNumber Cos() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return num.Cos();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TDouble a = new TDouble(num.ToDouble(false));
            return a.Cos();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.Cos();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.Cos();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Cos();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same dispatch as Sin; how zeros of the cosine are handled is left to each kind's Tan.
    /// </summary>
    public TNumber Tan() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return num.Tan();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TDouble a = new TDouble(num.ToDouble(false));
            return a.Tan();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.Tan();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.Tan();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Tan();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same dispatch as Sin, ending in each kind's Cot.
    /// </summary>
    public TNumber Cot() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return num.Cot();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TDouble a = new TDouble(num.ToDouble(false));
            return a.Cot();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.Cot();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.Cot();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Cot();
        }
        throw new SSException(Error.IncorrectArgType);
    }

    /// <summary>
    /// Real inputs are lifted to a TComplex with a zero second part, so the result comes from
    /// TComplex.ASin; TInfinity and TMatrix throw IncorrectArgType. ACos below uses the same
    /// scheme.
    /// </summary>
    public TNumber ASin() {
        if (obj is TDouble) {
            TComplex num = new TComplex((TDouble)obj, (TDouble)0d);
            return num.ASin();
        } else if (obj is TDrob) {
            TComplex num = new TComplex((TDrob)obj, (TDrob)0d);
            return num.ASin();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ASin();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ASin();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same lifting as ASin; TInfinity is not accepted here either.
    /// </summary>
    public TNumber ACos() {
        if (obj is TDouble) {
            TComplex num = new TComplex((TDouble)obj, (TDouble)0d);
            return num.ACos();
        } else if (obj is TDrob) {
            TComplex num = new TComplex((TDrob)obj, (TDrob)0d);
            return num.ACos();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ACos();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ACos();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Unlike ASin and ACos, a TInfinity is accepted and handled by its own ATan.
    /// </summary>
    public TNumber ATan() {
        if (obj is TDouble) {
            TComplex num = new TComplex((TDouble)obj, (TDouble)0d);
            return num.ATan();
        } else if (obj is TDrob) {
            TComplex num = new TComplex((TDrob)obj, (TDrob)0d);
            return num.ATan();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.ATan();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ATan();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ATan();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same branches as ATan, with TInfinity handled by its own ACot.
    /// </summary>
    public TNumber ACot() {
        if (obj is TDouble) {
            TComplex num = new TComplex((TDouble)obj, (TDouble)0d);
            return num.ACot();
        } else if (obj is TDrob) {
            TComplex num = new TComplex((TDrob)obj, (TDrob)0d);
            return num.ACot();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.ACot();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ACot();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ACot();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Takes ACos of the reciprocal 1/x in the operand's own arithmetic; a TDouble 2 becomes ACos
    /// of the TComplex 1/2. A zero input is left to that type's division.
    /// </summary>
    public TNumber ASec() {
        if (obj is TDouble) {
            TComplex num = new TComplex((TDouble)obj, (TDouble)0d);
            return ((TComplex)1 / num).ACos();
        } else if (obj is TDrob) {
            TComplex num = new TComplex((TDrob)obj, (TDrob)0d);
            return ((TComplex)1 / num).ACos();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return ((TInfinity)1 / num).ACos();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return ((TComplex)1 / num).ACos();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return ((TSystem)1 / num).ACos();
        } 
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// ASin of the reciprocal 1/x, with the same branches as ASec.
    /// </summary>
    public TNumber ACosec() {
        if (obj is TDouble) {
            TComplex num = new TComplex((TDouble)obj, (TDouble)0d);
            return ((TComplex)1 / num).ASin();
        } else if (obj is TDrob) {
            TComplex num = new TComplex((TDrob)obj, (TDrob)0d);
            return ((TComplex)1 / num).ASin();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return ((TInfinity)1 / num).ASin();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return ((TComplex)1 / num).ASin();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return ((TSystem)1 / num).ASin();
        }
        throw new SSException(Error.IncorrectArgType);
    }

    /// <summary>
    /// Real inputs are lifted to TComplex(x, 0) before TComplex.ASinH; TInfinity is rejected.
    /// ACosH, ATanH and ACotH below follow the same pattern.
    /// </summary>
    public TNumber ASinH() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex(num, (TDouble)0d);
            return a.ASinH();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex(num, (TDrob)0d);
            return a.ASinH();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ASinH();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ASinH();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same lifting as ASinH.
    /// </summary>
    public TNumber ACosH() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex(num, (TDouble)0d);
            return a.ACosH();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex(num, (TDrob)0d);
            return a.ACosH();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ACosH();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ACosH();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same lifting as ASinH; inputs at the poles are left to TComplex.ATanH.
    /// </summary>
    public TNumber ATanH() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex(num, (TDouble)0d);
            return a.ATanH();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex(num, (TDrob)0d);
            return a.ATanH();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ATanH();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ATanH();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same lifting as ASinH, ending in TComplex.ACotH.
    /// </summary>
    public TNumber ACotH() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex(num, (TDouble)0d);
            return a.ACotH();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex(num, (TDrob)0d);
            return a.ACotH();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ACotH();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ACotH();
        }
        throw new SSException(Error.IncorrectArgType);
    }

    /// <summary>
    /// Here reals reach TComplex through the cast conversion instead of the (x, 0) constructor used
    /// by the inverse functions; TInfinity is rejected. CosH, TanH and CotH below match this.
    /// </summary>
    public TNumber SinH() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex((TComplex)num);
            return a.SinH();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex((TComplex)num);
            return a.SinH();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.SinH();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.SinH();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same conversion and branches as SinH.
    /// </summary>
    public TNumber CosH() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex((TComplex)num);
            return a.CosH();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex((TComplex)num);
            return a.CosH();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.CosH();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.CosH();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same conversion and branches as SinH.
    /// </summary>
    public TNumber TanH() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex((TComplex)num);
            return a.TanH();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex((TComplex)num);
            return a.TanH();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.TanH();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.TanH();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same conversion and branches as SinH.
    /// </summary>
    public TNumber CotH() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex((TComplex)num);
            return a.CotH();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex((TComplex)num);
            return a.CotH();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.CotH();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.CotH();
        }
        throw new SSException(Error.IncorrectArgType);
    }

    /// <summary>
    /// Reals are lifted to TComplex and the result of TComplex.Abs is wrapped back as a TNumber, so
    /// a TDouble -3 goes through TComplex(-3, 0). TInfinity and TMatrix throw IncorrectArgType.
    /// </summary>
    public TNumber Abs() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex(num, (TDouble)0d);
            return (TNumber)a.Abs();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex(num, (TDrob)0d);
            return (TNumber)a.Abs();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return (TNumber)num.Abs();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Abs();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// Same lifting as Abs, so the argument of a real value comes from TComplex.Arg.
    /// </summary>
    public TNumber Arg() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex(num, (TDouble)0d);
            return (TNumber)a.Arg();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex(num, (TDrob)0d);
            return (TNumber)a.Arg();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return (TNumber)num.Arg();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Arg();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// TInfinity keeps its own Ln, while TDouble and TDrob go through TComplex, so a negative real
    /// input is handed to TComplex.Ln rather than rejected here.
    /// </summary>
    public TNumber Ln() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            TComplex a = new TComplex(num, (TDouble)0d);
            return (TNumber)a.Ln();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TComplex a = new TComplex(num, (TDrob)0d);
            return (TNumber)a.Ln();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.Ln();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return (TNumber)num.Ln();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Ln();
        }
        throw new SSException(Error.IncorrectArgType);
    }
    /// <summary>
    /// The receiver is the value and Base is the logarithm's base. Real pairs are lifted to
    /// TComplex, a real meeting a TInfinity makes both TInfinity, TInfinity with TComplex makes
    /// both TComplex, and a TSystem on either side runs TSystem.Log. A TMatrix on either side
    /// throws IncorrectArgType.
    /// </summary>
    public TNumber Log(TNumber Base) {
        if (obj is TDouble) {
            if (Base.obj is TDouble) {
                // No branch works on real values alone: two TDouble values still run as
                // TComplex.Log.
                return (TNumber)((TComplex)(TDouble)obj).Log((TComplex)(TDouble)Base.obj);
            } else if (Base.obj is TDrob) {
                return (TNumber)((TComplex)(TDouble)obj).Log((TComplex)(TDrob)Base.obj);
            } else if (Base.obj is TInfinity) {
                return ((TInfinity)(TDouble)obj).Log((TInfinity)Base.obj);
            } else if (Base.obj is TComplex) {
                return (TNumber)((TComplex)(TDouble)obj).Log((TComplex)Base.obj);
            } else if (Base.obj is TSystem) {
                return ((TSystem)(TDouble)obj).Log((TNumber)(TSystem)Base.obj);
            }
        } else if (obj is TDrob) {
            if (Base.obj is TDouble) {
                TComplex num = new TComplex((TComplex)(TDrob)obj);
                return (TNumber)num.Log((TComplex)(TDouble)Base.obj);
            } else if (Base.obj is TDrob) {
                TComplex num = new TComplex((TComplex)(TDrob)obj);
                return (TNumber)num.Log((TComplex)(TDrob)Base.obj);
            } else if (Base.obj is TInfinity) {
                TInfinity num = new TInfinity((TDrob)obj);
                return num.Log((TInfinity)Base.obj);
            } else if (Base.obj is TComplex) {
                TComplex num = new TComplex((TComplex)(TDrob)obj);
                return (TNumber)num.Log((TComplex)Base.obj);
            } else if (Base.obj is TSystem) {
                TSystem num = new TSystem((TDrob)obj);
                return num.Log((TNumber)(TSystem)Base.obj);
            }
        } else if (obj is TInfinity) {
            if (Base.obj is TDouble) {
                TInfinity num = new TInfinity((TInfinity)obj);
                // An infinite value keeps TInfinity for a real base, and the base is cast to
                // TInfinity to match.
                return num.Log((TInfinity)(TDouble)Base.obj);
            } else if (Base.obj is TDrob) {
                TInfinity num = new TInfinity((TInfinity)obj);
                return num.Log((TInfinity)(TDrob)Base.obj);
            } else if (Base.obj is TInfinity) {
                TInfinity num = new TInfinity((TInfinity)obj);
                return num.Log((TInfinity)Base.obj);
            } else if (Base.obj is TComplex) {
                TComplex num = new TComplex((TComplex)(TInfinity)obj);
                return (TNumber)num.Log((TComplex)Base.obj);
            } else if (Base.obj is TSystem) {
                TSystem num = new TSystem((TInfinity)obj);
                return num.Log((TNumber)(TSystem)Base.obj);
            }
        } else if (obj is TComplex) {
            if (Base.obj is TDouble) {
                TComplex num = new TComplex((TComplex)obj);
                return (TNumber)num.Log((TComplex)(TDouble)Base.obj);
            } else if (Base.obj is TDrob) {
                TComplex num = new TComplex((TComplex)obj);
                return (TNumber)num.Log((TComplex)(TDrob)Base.obj);
            } else if (Base.obj is TInfinity) {
                TComplex num = new TComplex((TComplex)obj);
                return (TNumber)num.Log((TComplex)(TInfinity)Base.obj);
            } else if (Base.obj is TComplex) {
                TComplex num = new TComplex((TComplex)obj);
                return (TNumber)num.Log((TComplex)Base.obj);
            } else if (Base.obj is TSystem) {
                TSystem num = new TSystem((TComplex)obj);
                return num.Log((TNumber)(TSystem)Base.obj);
            }
        } else if (obj is TSystem) {
            if (Base.obj is TDouble) {
                TSystem num = new TSystem((TSystem)obj);
                // With a TSystem receiver the base is passed as a TNumber of its own kind, and is
                // not cast to TSystem first.
                return num.Log((TNumber)(TDouble)Base.obj);
            } else if (Base.obj is TDrob) {
                TSystem num = new TSystem((TSystem)obj);
                return num.Log((TNumber)(TDrob)Base.obj);
            } else if (Base.obj is TInfinity) {
                TSystem num = new TSystem((TSystem)obj);
                return num.Log((TNumber)(TInfinity)Base.obj);
            } else if (Base.obj is TComplex) {
                TSystem num = new TSystem((TSystem)obj);
                return num.Log((TNumber)(TComplex)Base.obj);
            } else if (Base.obj is TSystem) {
                TSystem num = new TSystem((TSystem)obj);
                return num.Log((TNumber)(TSystem)Base.obj);
            }
        }
        throw new SSException(Error.IncorrectArgType);
    }

    /// <summary>
    /// Scalars return this same instance, unchanged; only TMatrix and TSystem compute anything. A
    /// TInfinity throws IncorrectType.
    /// </summary>
    public TNumber Max() {
        if (obj is TDouble) {
            return this;
        } else if (obj is TDrob) {
            return this;
        } else if (obj is TComplex) {
            return this;
        } else if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.Max();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Max();
        }
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// Same shape as Max: scalars return this, and TInfinity is rejected.
    /// </summary>
    public TNumber Min() {
        if (obj is TDouble) {
            return this;
        } else if (obj is TDrob) {
            return this;
        } else if (obj is TComplex) {
            return this;
        } else if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.Min();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Min();
        }
        throw new SSException(Error.IncorrectType);
    }

    /// <summary>
    /// A real value is wrapped in a TComplex with a zero second part and that TComplex's Re is
    /// returned; TInfinity throws IncorrectType.
    /// </summary>
    public TNumber Re() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return (TNumber)(new TComplex(num, (TDouble)0d)).Re;
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            return (TNumber)(new TComplex(num, (TDrob)0d)).Re;
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return (TNumber)num.Re;
        } else if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)num.Re();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Re();
        }
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// Same wrapping as Re, returning the TComplex's Im instead.
    /// </summary>
    public TNumber Im() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return (TNumber)(new TComplex(num, (TDouble)0d)).Im;
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            return (TNumber)(new TComplex(num, (TDrob)0d)).Im;
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return (TNumber)num.Im;
        } else if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)num.Im();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Im();
        }
        throw new SSException(Error.IncorrectType);
    }
    public TNumber Sign() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return (TNumber)num.Sign();
        }
        if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TDouble a = new TDouble(num.ToDouble(false));
            return (TNumber)a.Sign();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.Sign();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Sign();
        }
        throw new SSException(Error.IncorrectArg);
    }
    /// <summary>
    /// Only a TDouble is accepted, and the result comes from TDouble.Identity.
    /// </summary>
    public TNumber Identity() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return (TNumber)num.Identity();
        }
        throw new SSException(Error.IncorrectArg);
    }
    /// <summary>
    /// Both operands must be TDouble; the receiver calls TDouble.Matrix with the other.
    /// </summary>
    public TNumber Matrix(TNumber value) {
        if (obj is TDouble && value.obj is TDouble) {
            TDouble num = (TDouble)obj;
            return (TNumber)num.Matrix((TDouble)value.obj);
        }
        throw new SSException(Error.IncorrectArg);
    }
    /// <summary>
    /// Only TDouble, TInfinity and TSystem are accepted. Because the constructor collapses a den.D
    /// of 1, a TDrob gets here only when its den.D is some other value, and it throws UnFactorial.
    /// </summary>
    public TNumber Factorial() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return (TNumber)num.Factorial();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.Factorial();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Factorial();
        }
        throw new SSException(Error.UnFactorial);
    }
    /// <summary>
    /// TMatrix and TSystem have their own Transpose; scalars throw NotArray. Trace, Rank and
    /// Determinant below share this shape.
    /// </summary>
    public TNumber Transpose() {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)num.Transpose();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Transpose();
        }
        throw new SSException(Error.NotArray);
    }
    public TNumber Trace() {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.Trace();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Trace();
        }
        throw new SSException(Error.NotArray);
    }
    public TNumber Rank() {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.Rank();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Rank();
        }
        throw new SSException(Error.NotArray);
    }
    public TNumber Determinant() {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.Determinant();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.Determinant();
        }
        throw new SSException(Error.NotArray);
    }
    /// <summary>
    /// The index goes to TMatrix.Row unchanged, whereas Submatrix below subtracts 1 from its
    /// bounds.
    /// </summary>
    public TNumber Row(int value) {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)num.Row(value);
        }
        throw new SSException(Error.NotArray);
    }
    public TNumber Col(int value) {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)num.Col(value);
        }
        throw new SSException(Error.NotArray);
    }
    /// <summary>
    /// The row count is an int, so the int conversion turns it into a TDouble; a 3x2 matrix gives
    /// 3.
    /// </summary>
    public TNumber Rows() {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)(num.unit.GetLength(0));
        }
        throw new SSException(Error.NotArray);
    }
    /// <summary>
    /// Column count, converted in the same way; a 3x2 matrix gives 2.
    /// </summary>
    public TNumber Cols() {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)(num.unit.GetLength(1));
        }
        throw new SSException(Error.NotArray);
    }
    public TNumber Length() {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.Length();
        }
        throw new SSException(Error.NotArray);
    }
    /// <summary>
    /// Both indexes are passed through unchanged to the matrix or system.
    /// </summary>
    public TNumber El(int row, int col) {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.El(row, col);
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.El(row, col);
        }
        throw new SSException(Error.NotArray);
    }
    /// <summary>
    /// Only a single-column matrix is accepted, with NotVector otherwise, and column 1 goes along
    /// with the row. A TSystem skips the column test.
    /// </summary>
    public TNumber El(int row) {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            if (num.unit.GetLength(1) != 1) throw new SSException(Error.NotVector);
            return num.El(row, 1);
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.El(row, 1);
        }
        throw new SSException(Error.NotArray);
    }
    /// <summary>
    /// Indexes pass through unchanged; only a TMatrix is accepted, as for Minor and Alg below.
    /// </summary>
    public TNumber VMinor(int row, int col) {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)num.VMinor(row, col);
        }
        throw new SSException(Error.NotArray);
    }
    public TNumber Minor(int row, int col) {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.Minor(row, col);
        }
        throw new SSException(Error.NotArray);
    }
    public TNumber Alg(int row, int col) {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.Alg(row, col);
        }
        throw new SSException(Error.NotArray);
    }
    public TNumber Diag() {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)num.Diag();
        }
        throw new SSException(Error.IncorrectValue);
    }
    /// <summary>
    /// Forwards to TMatrix.PolyRoots; this method is separate from Polyroots2 above.
    /// </summary>
    public TNumber PolyRoots() {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)num.PolyRoots();
        }
        throw new SSException(Error.IncorrectValue);
    }
    /// <summary>
    /// With a matrix receiver, the values must all be matrices with its column count, and the
    /// result has their rows stacked below the receiver's. With a scalar receiver, the receiver and
    /// every value form one column. A TSystem receiver throws IncorrectInput.
    /// </summary>
    public TMatrix Stack(TNumber[] value) {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            TMatrix[] otherValue = new TMatrix[value.Length];
            // length starts at the receiver's row count and adds each other matrix's rows; a 2x3
            // receiver with a 1x3 and a 4x3 gives 7.
            int length = num.unit.GetLength(0);
            for (int i = 0; i < value.Length; i++) {
                if (!(value[i].obj is TMatrix)) throw new SSException(Error.IncorrectInput);
                otherValue[i] = (TMatrix)value[i].obj;
                // A column-count mismatch or a non-matrix value throws IncorrectInput before
                // TMatrix.Stack is called.
                if (num.unit.GetLength(1) != otherValue[i].unit.GetLength(1)) throw new SSException(Error.IncorrectInput);
                length += otherValue[i].unit.GetLength(0);
            }
            return num.Stack(otherValue, length);
        } else if (obj is TSystem) {
            throw new SSException(Error.IncorrectInput);
        } else {
            // A scalar receiver becomes the top of a column with value.Length + 1 rows, each entry
            // cast to TComplex; with no values it is 1x1. A matrix or system among the values
            // throws IncorrectInput.
            TMatrix num = new TMatrix(new TNumber [value.Length + 1, 1]);
            num.unit[0, 0] = (TComplex)this;
            for (int i = 0; i < value.Length; i++) {
                if (value[i].obj is TSystem || value[i].obj is TMatrix) throw new SSException(Error.IncorrectInput);
                num.unit[i + 1, 0] = (TComplex)value[i];
            }
            return num;
        }
    }
    /// <summary>
    /// Mirrors Stack along columns: row counts must match, length sums the column counts, and a
    /// scalar receiver starts a single row.
    /// </summary>
    public TMatrix Augment(TNumber[] value) {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            TMatrix[] otherValue = new TMatrix[value.Length];
            int length = num.unit.GetLength(1);
            for (int i = 0; i < value.Length; i++) {
                if (!(value[i].obj is TMatrix)) throw new SSException(Error.IncorrectInput);
                otherValue[i] = (TMatrix)value[i].obj;
                if (num.unit.GetLength(0) != otherValue[i].unit.GetLength(0)) throw new SSException(Error.IncorrectInput);
                length += otherValue[i].unit.GetLength(1);
            }
            return num.Augment(otherValue, length);
        } else if (obj is TSystem) {
            throw new SSException(Error.IncorrectInput);
        } else {
            // A scalar receiver becomes the first cell of a row with value.Length + 1 cells, each
            // entry cast to TComplex.
            TMatrix num = new TMatrix(new TNumber [1, value.Length + 1]);
            num.unit[0, 0] = (TComplex)this;
            for (int i = 0; i < value.Length; i++) {
                if (value[i].obj is TSystem || value[i].obj is TMatrix) throw new SSException(Error.IncorrectInput);
                num.unit[0, i + 1] = (TComplex)value[i];
            }
            return num;
        }
    }
    /// <summary>
    /// All four bounds count from 1 and are shifted down by 1 before TMatrix.Submatrix is called,
    /// so Submatrix(1, 2, 1, 1) becomes (0, 1, 0, 0).
    /// </summary>
    public TNumber Submatrix(int startRow, int endRow, int startCol, int endCol) {
        if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return (TNumber)num.Submatrix(startRow - 1, endRow - 1, startCol - 1, endCol - 1);
        }
        throw new SSException(Error.NotArray);
    }
    public TNumber Mod(TNumber value) {
        if (obj is TDouble) {
            TDouble num1 = (TDouble)obj;
            if (value.obj is TDouble) {
                TDouble num2 = (TDouble)value.obj;
                return num1.Mod(num2);
            } else if (value.obj is TDrob) {
                TDrob num2 = (TDrob)value.obj;
                TDouble a = new TDouble(num2.ToDouble(false));
                return num1.Mod(a);
            }
        } else if (obj is TDrob) {
            TDrob num1 = (TDrob)obj;
            if (value.obj is TDouble) {
                TDouble num2 = (TDouble)value.obj;
                TDouble a = new TDouble(num1.ToDouble(false));
                return a.Mod(num2);
            } else if (value.obj is TDrob) {
                TDrob num2 = (TDrob)value.obj;
                TDouble a = new TDouble(num1.ToDouble(false));
                return a.Mod(new TDouble(num2.ToDouble(false)));
            }
        }
        throw new SSException(Error.IncorrectArg);
    }
    /// <summary>
    /// Only a TDouble is accepted, and it is passed on as the argument of TDouble.Random.
    /// </summary>
    public TNumber Random() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return num.Random();
        }
        throw new SSException(Error.IncorrectArg);
    }
    public TNumber Trunc() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return (TNumber)num.Trunc();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            TDouble a = new TDouble(num.ToDouble(false));
            return (TNumber)a.Trunc();
        }
        throw new SSException(Error.IncorrectArg);
    }
    public TNumber Round(TNumber value) {
        if (obj is TDouble) {
            TDouble num1 = (TDouble)obj;
            if (value.obj is TDouble) {
                TDouble num2 = (TDouble)value.obj;
                return num1.Round(num2);
            } else if (value.obj is TDrob) {
                TDrob num2 = (TDrob)value.obj;
                TDouble a = new TDouble(num2.ToDouble(false));
                return num1.Round(a);
            }
        } else if (obj is TDrob) {
            TDrob num1 = (TDrob)obj;
            if (value.obj is TDouble) {
                TDouble num2 = (TDouble)value.obj;
                TDouble a = new TDouble(num1.ToDouble(false));
                return a.Round(num2);
            } else if (value.obj is TDrob) {
                TDrob num2 = (TDrob)value.obj;
                TDouble a = new TDouble(num1.ToDouble(false));
                return a.Round(new TDouble(num2.ToDouble(false)));
            }
        }
        throw new SSException(Error.IncorrectArg);
    }
    /// <summary>
    /// Returns a two-row column holding the numerator and then the denominator. A TDouble,
    /// TComplex or infinity counts as over 1, so 3/4 gives [3; 4] and 5 gives [5; 1]. Matrices
    /// and systems throw IncorrectArgType.
    /// </summary>
    public TNumber Numden() {
        // vec starts with two unset entries. A null obj matches no branch, so the column then
        // comes back with both entries unset.
        TMatrix vec = new TMatrix(new TNumber[2, 1]);
        if (obj is TDrob) {
            vec.unit[0, 0] = ((TDrob)obj).num;
            vec.unit[1, 0] = ((TDrob)obj).den;
        } else if (obj is TDouble) {
            vec.unit[0, 0] = (TDouble)obj;
            vec.unit[1, 0] = (TDouble)1;
        } else if (obj is TComplex) {
            vec.unit[0, 0] = (TComplex)obj;
            vec.unit[1, 0] = (TDouble)1;
        } else if (obj is TInfinity) {
            // This goes through the TInfinity constructor, so a TInfinity of kind InfType.val,
            // which the InfType constructor can store, is rebuilt here as a TDouble or TDrob.
            vec.unit[0, 0] = new TNumber((TInfinity)obj);
            vec.unit[1, 0] = (TDouble)1;
        } else if (obj is TMatrix || obj is TSystem) {
            throw new SSException(Error.IncorrectArgType);
        }
        return vec;
    }

    /// <summary>
    /// Each kind converts itself, TMatrix and TSystem included; a null obj throws IncorrectType.
    /// </summary>
    public double ToDouble() {
        if (obj is TDouble) {
            TDouble num = (TDouble)obj;
            return num.ToDouble();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            return num.ToDouble();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.ToDouble();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ToDouble();
        } else if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.ToDouble();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ToDouble();
        }
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// A TDouble is turned into text through ToString, and so through TDrob, and that text is
    /// parsed by String2ArrayOfEquImage; the other kinds use their own ToEI.
    /// </summary>
    public EquImage[] ToEI() {
        if (obj is TDouble) {
            return new String2ArrayOfEquImage().Convert(this.ToString());
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            return num.ToEI();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.ToEI();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ToEI();
        } else if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.ToEI();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ToEI();
        }
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// A TDouble is printed through a TDrob built from its D, so TDrob's formatting serves plain
    /// values as well.
    /// </summary>
    public override string ToString() {
        if (obj is TDouble) {
            TDrob num = new TDrob(((TDouble)obj).D);
            return num.ToString();
        } else if (obj is TDrob) {
            TDrob num = (TDrob)obj;
            return num.ToString();
        } else if (obj is TInfinity) {
            TInfinity num = (TInfinity)obj;
            return num.ToString();
        } else if (obj is TComplex) {
            TComplex num = (TComplex)obj;
            return num.ToString();
        } else if (obj is TMatrix) {
            TMatrix num = (TMatrix)obj;
            return num.ToString();
        } else if (obj is TSystem) {
            TSystem num = (TSystem)obj;
            return num.ToString();
        }
        throw new SSException(Error.IncorrectType);
    }

    /// <summary>
    /// An int goes to the double constructor, because the built-in int-to-double conversion beats
    /// any user-defined one. This is how literals such as 0, 2, 3 and 12 in Polyroots2 become
    /// TDouble operands.
    /// </summary>
    public static implicit operator TNumber(int value) {
        return new TNumber(value);
    }
    public static implicit operator TNumber(double value) {
        return new TNumber(value);
    }
    /// <summary>
    /// Each conversion below runs the matching constructor, so the collapse rules apply whenever
    /// such a value is used where a TNumber is expected, operator results that are not yet TNumber
    /// included.
    /// </summary>
    public static implicit operator TNumber(TDouble value) {
        return new TNumber(value);
    }
    public static implicit operator TNumber(TDrob value) {
        return new TNumber(value);
    }
    public static implicit operator TNumber(TInfinity value) {
        return new TNumber(value);
    }
    public static implicit operator TNumber(InfType value) {
        return new TNumber(value);
    }
    public static implicit operator TNumber(TComplex value) {
        return new TNumber(value);
    }
    public static implicit operator TNumber(TMatrix value) {
        return new TNumber(value);
    }
    public static implicit operator TNumber(TSystem value) {
        return  new TNumber(value);
    }

    /// <summary>
    /// Both operands are brought to a shared type before the inner +. TDouble, TDrob and TInfinity
    /// widen to the later of the two; a TComplex on either side makes both TComplex; a TMatrix with
    /// any scalar keeps the matrix and uses TComplex for the scalar; a TSystem on either side makes
    /// both TSystem. So 1 + 1/2 runs as TDrob + TDrob. The -, * and / operators below use the same
    /// table.
    /// </summary>
    public static TNumber operator +(TNumber c1, TNumber c2) {
        if (c1.obj is TDouble) {
            if (c2.obj is TDouble) {
                return (TDouble)c1.obj + (TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)(TDouble)c1.obj + (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDouble)c1.obj + (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TDouble)c1.obj + (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TDouble)c1.obj + (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TDouble)c1.obj + (TSystem)c2.obj;
            }
        } else if (c1.obj is TDrob) {
            if (c2.obj is TDouble) {
                return (TDrob)c1.obj + (TDrob)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)c1.obj + (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDrob)c1.obj + (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TDrob)c1.obj + (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TDrob)c1.obj + (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TDrob)c1.obj + (TSystem)c2.obj;
            }
        } else if (c1.obj is TInfinity) {
            if (c2.obj is TDouble) {
                return (TInfinity)c1.obj + (TInfinity)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TInfinity)c1.obj + (TInfinity)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)c1.obj + (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TInfinity)c1.obj + (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TInfinity)c1.obj + (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TInfinity)c1.obj + (TSystem)c2.obj;
            }
        } else if (c1.obj is TComplex) {
            if (c2.obj is TDouble) {
                return (TComplex)c1.obj + (TComplex)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TComplex)c1.obj + (TComplex)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TComplex)c1.obj + (TComplex)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)c1.obj + (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)c1.obj + (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TComplex)c1.obj + (TSystem)c2.obj;
            }
        } else if (c1.obj is TMatrix) {
            if (c2.obj is TDouble) {
                return (TMatrix)c1.obj + (TComplex)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TMatrix)c1.obj + (TComplex)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TMatrix)c1.obj + (TComplex)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TMatrix)c1.obj + (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TMatrix)c1.obj + (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TMatrix)c1.obj + (TSystem)c2.obj;
            }
        } else if (c1.obj is TSystem) {
            if (c2.obj is TDouble) {
                return (TSystem)c1.obj + (TSystem)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TSystem)c1.obj + (TSystem)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TSystem)c1.obj + (TSystem)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TSystem)c1.obj + (TSystem)(TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TSystem)c1.obj + (TSystem)(TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)c1.obj + (TSystem)c2.obj;
            }
        }
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// Same promotion table as +, keeping operand order, so 0 - x in Polyroots2 runs as the TDouble
    /// 0 minus x, with the 0 widened to x's kind.
    /// </summary>
    public static TNumber operator -(TNumber c1, TNumber c2) {
        if (c1.obj is TDouble) {
            if (c2.obj is TDouble) {
                return (TDouble)c1.obj - (TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)(TDouble)c1.obj - (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDouble)c1.obj - (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TDouble)c1.obj - (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TDouble)c1.obj - (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TDouble)c1.obj - (TSystem)c2.obj;
            }
        } else if (c1.obj is TDrob) {
            if (c2.obj is TDouble) {
                return (TDrob)c1.obj - (TDrob)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)c1.obj - (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDrob)c1.obj - (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TDrob)c1.obj - (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TDrob)c1.obj - (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TDrob)c1.obj - (TSystem)c2.obj;
            }
        } else if (c1.obj is TInfinity) {
            if (c2.obj is TDouble) {
                return (TInfinity)c1.obj - (TInfinity)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TInfinity)c1.obj - (TInfinity)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)c1.obj - (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TInfinity)c1.obj - (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TInfinity)c1.obj - (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TInfinity)c1.obj - (TSystem)c2.obj;
            }
        } else if (c1.obj is TComplex) {
            if (c2.obj is TDouble) {
                return (TComplex)c1.obj - (TComplex)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TComplex)c1.obj - (TComplex)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TComplex)c1.obj - (TComplex)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)c1.obj - (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)c1.obj - (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TComplex)c1.obj - (TSystem)c2.obj;
            }
        } else if (c1.obj is TMatrix) {
            if (c2.obj is TDouble) {
                return (TMatrix)c1.obj - (TComplex)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TMatrix)c1.obj - (TComplex)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TMatrix)c1.obj - (TComplex)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TMatrix)c1.obj - (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TMatrix)c1.obj - (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TMatrix)c1.obj - (TSystem)c2.obj;
            }
        } else if (c1.obj is TSystem) {
            if (c2.obj is TDouble) {
                return (TSystem)c1.obj - (TSystem)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TSystem)c1.obj - (TSystem)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TSystem)c1.obj - (TSystem)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TSystem)c1.obj - (TSystem)(TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TSystem)c1.obj - (TSystem)(TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)c1.obj - (TSystem)c2.obj;
            }
        }
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// Same table as +; a scalar times a matrix runs as TComplex times TMatrix, in either order.
    /// </summary>
    public static TNumber operator *(TNumber c1, TNumber c2) {
        if (c1.obj is TDouble) {
            if (c2.obj is TDouble) {
                return (TDouble)c1.obj * (TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)(TDouble)c1.obj * (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDouble)c1.obj * (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TDouble)c1.obj * (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TDouble)c1.obj * (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TDouble)c1.obj * (TSystem)c2.obj;
            }
        } else if (c1.obj is TDrob) {
            if (c2.obj is TDouble) {
                return (TDrob)c1.obj * (TDrob)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)c1.obj * (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDrob)c1.obj * (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TDrob)c1.obj * (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TDrob)c1.obj * (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TDrob)c1.obj * (TSystem)c2.obj;
            }
        } else if (c1.obj is TInfinity) {
            if (c2.obj is TDouble) {
                return (TInfinity)c1.obj * (TInfinity)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TInfinity)c1.obj * (TInfinity)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)c1.obj * (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TInfinity)c1.obj * (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TInfinity)c1.obj * (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TInfinity)c1.obj * (TSystem)c2.obj;
            }
        } else if (c1.obj is TComplex) {
            if (c2.obj is TDouble) {
                return (TComplex)c1.obj * (TComplex)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TComplex)c1.obj * (TComplex)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TComplex)c1.obj * (TComplex)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)c1.obj * (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)c1.obj * (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TComplex)c1.obj * (TSystem)c2.obj;
            }
        } else if (c1.obj is TMatrix) {
            if (c2.obj is TDouble) {
                return (TMatrix)c1.obj * (TComplex)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TMatrix)c1.obj * (TComplex)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TMatrix)c1.obj * (TComplex)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TMatrix)c1.obj * (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TMatrix)c1.obj * (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TMatrix)c1.obj * (TSystem)c2.obj;
            }
        } else if (c1.obj is TSystem) {
            if (c2.obj is TDouble) {
                return (TSystem)c1.obj * (TSystem)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TSystem)c1.obj * (TSystem)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TSystem)c1.obj * (TSystem)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TSystem)c1.obj * (TSystem)(TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TSystem)c1.obj * (TSystem)(TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)c1.obj * (TSystem)c2.obj;
            }
        }
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// Same table as +; a scalar over a matrix still runs as TComplex / TMatrix, and division by
    /// zero is left to the inner operator.
    /// </summary>
    public static TNumber operator /(TNumber c1, TNumber c2) {
        if (c1.obj is TDouble) {
            if (c2.obj is TDouble) {
                return (TDouble)c1.obj / (TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)(TDouble)c1.obj / (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDouble)c1.obj / (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TDouble)c1.obj / (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TDouble)c1.obj / (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TDouble)c1.obj / (TSystem)c2.obj;
            }
        } else if (c1.obj is TDrob) {
            if (c2.obj is TDouble) {
                return (TDrob)c1.obj / (TDrob)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)c1.obj / (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDrob)c1.obj / (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TDrob)c1.obj / (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TDrob)c1.obj / (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TDrob)c1.obj / (TSystem)c2.obj;
            }
        } else if (c1.obj is TInfinity) {
            if (c2.obj is TDouble) {
                return (TInfinity)c1.obj / (TInfinity)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TInfinity)c1.obj / (TInfinity)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)c1.obj / (TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TInfinity)c1.obj / (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)(TInfinity)c1.obj / (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TInfinity)c1.obj / (TSystem)c2.obj;
            }
        } else if (c1.obj is TComplex) {
            if (c2.obj is TDouble) {
                return (TComplex)c1.obj / (TComplex)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TComplex)c1.obj / (TComplex)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TComplex)c1.obj / (TComplex)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)c1.obj / (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TComplex)c1.obj / (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TComplex)c1.obj / (TSystem)c2.obj;
            }
        } else if (c1.obj is TMatrix) {
            if (c2.obj is TDouble) {
                return (TMatrix)c1.obj / (TComplex)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TMatrix)c1.obj / (TComplex)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TMatrix)c1.obj / (TComplex)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TMatrix)c1.obj / (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TMatrix)c1.obj / (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TMatrix)c1.obj / (TSystem)c2.obj;
            }
        } else if (c1.obj is TSystem) {
            if (c2.obj is TDouble) {
                return (TSystem)c1.obj / (TSystem)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TSystem)c1.obj / (TSystem)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TSystem)c1.obj / (TSystem)(TInfinity)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TSystem)c1.obj / (TSystem)(TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TSystem)c1.obj / (TSystem)(TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)c1.obj / (TSystem)c2.obj;
            }
        }
        throw new SSException(Error.IncorrectType);
    }

    /// <summary>
    /// Ordering covers only TDouble, TDrob and TInfinity, each widened to the later kind of the
    /// pair; TComplex, TMatrix or TSystem throws IncorrectType.
    /// </summary>
    public static bool operator >(TNumber c1, TNumber c2) {
        if (c1.obj is TDouble) {
            if (c2.obj is TDouble) {
                return (TDouble)c1.obj > (TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)(TDouble)c1.obj > (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDouble)c1.obj > (TInfinity)c2.obj;
            }
        } else if (c1.obj is TDrob) {
            if (c2.obj is TDouble) {
                return (TDrob)c1.obj > (TDrob)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)c1.obj > (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDrob)c1.obj > (TInfinity)c2.obj;
            }
        } else if (c1.obj is TInfinity) {
            if (c2.obj is TDouble) {
                return (TInfinity)c1.obj > (TInfinity)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TInfinity)c1.obj > (TInfinity)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)c1.obj > (TInfinity)c2.obj;
            }
        }
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// Same pairs and widening as operator &gt;.
    /// </summary>
    public static bool operator <(TNumber c1, TNumber c2) {
        if (c1.obj is TDouble) {
            if (c2.obj is TDouble) {
                return (TDouble)c1.obj < (TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)(TDouble)c1.obj < (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDouble)c1.obj < (TInfinity)c2.obj;
            }
        } else if (c1.obj is TDrob) {
            if (c2.obj is TDouble) {
                return (TDrob)c1.obj < (TDrob)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)c1.obj < (TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDrob)c1.obj < (TInfinity)c2.obj;
            }
        } else if (c1.obj is TInfinity) {
            if (c2.obj is TDouble) {
                return (TInfinity)c1.obj < (TInfinity)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TInfinity)c1.obj < (TInfinity)(TDrob)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)c1.obj < (TInfinity)c2.obj;
            }
        }
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// Nulls are settled first: two null references are equal and one null is not. Otherwise both
    /// values go to a shared type and are compared with that type's ==. Unlike the arithmetic
    /// operators, a scalar meeting a matrix is compared as a TMatrix, and a TComplex meeting a
    /// TInfinity as a TComplex.
    /// </summary>
    public static bool operator ==(TNumber c1, TNumber c2) {
        // The is-null pattern never calls a user-defined ==, so this test cannot recurse into this
        // operator.
        if (c1 is null || c2 is null) return c1 is null && c2 is null;
        if (c1.obj is TDouble) {
            if (c2.obj is TDouble) {
                return (TDouble)c1.obj == (TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)(TDouble)c1.obj == (TDrob)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TDouble)c1.obj == (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TMatrix)(TDouble)c1.obj == (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TDouble)c1.obj == (TSystem)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDouble)c1.obj == (TInfinity)c2.obj;
            }
        } else if (c1.obj is TDrob) {
            if (c2.obj is TDouble) {
                return (TDrob)c1.obj == (TDrob)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TDrob)c1.obj == (TDrob)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TDrob)c1.obj == (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TMatrix)(TDrob)c1.obj == (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TDrob)c1.obj == (TSystem)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)(TDrob)c1.obj == (TInfinity)c2.obj;
            }
        } else if (c1.obj is TComplex) {
            if (c2.obj is TDouble) {
                return (TComplex)c1.obj == (TComplex)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TComplex)c1.obj == (TComplex)(TDrob)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)c1.obj == (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TMatrix)(TComplex)c1.obj == (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TComplex)c1.obj == (TSystem)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TComplex)c1.obj == (TComplex)(TInfinity)c2.obj;
            }
        } else if (c1.obj is TMatrix) {
            if (c2.obj is TDouble) {
                return (TMatrix)c1.obj == (TMatrix)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TMatrix)c1.obj == (TMatrix)(TDrob)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TMatrix)c1.obj == (TMatrix)(TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TMatrix)c1.obj == (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TMatrix)c1.obj == (TSystem)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TMatrix)c1.obj == (TMatrix)(TInfinity)c2.obj;
            }
        } else if (c1.obj is TSystem) {
            if (c2.obj is TDouble) {
                return (TSystem)c1.obj == (TSystem)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TSystem)c1.obj == (TSystem)(TDrob)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TSystem)c1.obj == (TSystem)(TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TSystem)c1.obj == (TSystem)(TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)c1.obj == (TSystem)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TSystem)c1.obj == (TSystem)(TInfinity)c2.obj;
            }
        } else if (c1.obj is TInfinity) {
            if (c2.obj is TDouble) {
                return (TInfinity)c1.obj == (TInfinity)(TDouble)c2.obj;
            } else if (c2.obj is TDrob) {
                return (TInfinity)c1.obj == (TInfinity)(TDrob)c2.obj;
            } else if (c2.obj is TComplex) {
                return (TComplex)(TInfinity)c1.obj == (TComplex)c2.obj;
            } else if (c2.obj is TMatrix) {
                return (TMatrix)(TInfinity)c1.obj == (TMatrix)c2.obj;
            } else if (c2.obj is TSystem) {
                return (TSystem)(TInfinity)c1.obj == (TSystem)c2.obj;
            } else if (c2.obj is TInfinity) {
                return (TInfinity)c1.obj == (TInfinity)c2.obj;
            }
        }
        // Reached when either obj is null or of an unlisted type.
        throw new SSException(Error.IncorrectType);
    }
    /// <summary>
    /// The negation of ==, so it throws for the same unmatched or null-obj operands.
    /// </summary>
    public static bool operator !=(TNumber c1, TNumber c2) {
        return !(c1 == c2);
    }
}
}
