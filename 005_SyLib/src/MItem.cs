using System;
using System.Collections.Generic;

namespace SyLib
{
    /// <summary>
    /// Представляет мат единицу
    /// </summary>
    public class MItem
    {
        #region Поля
        /// <summary>
        /// items holds the children: the terms of "+", the factors of "*", the base and exponent of
        /// "^", the arguments of a function, or the single inner item of a bracket.
        /// </summary>
        protected MItemList items;
        /// <summary>
        /// negative and inverse make the item stand for -x and 1/x. A quotient is a "*" product
        /// with inverted factors, except for decimals parsed by the string constructor.
        /// </summary>
        protected bool negative;
        protected bool inverse;
        protected MItemBrackets brackets;
        protected MItemType type;
        protected MItemOrigin origin;
        protected string text;
        #endregion 

        #region Свойства
        /// <summary>
        /// Получает или задает коллекцию элементов выражения
        /// </summary>
        public MItemList Items
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// Получает или задает элемент выражения по его индексу
        /// </summary>
        /// <param name="Index">Индекс элемента</param>
        /// <returns>Элемент выражения</returns>
        public MItem this[int Index]
        {
            get { return items[Index]; }
            set { items[Index] = value; }
        }

        /// <summary>
        /// Получает или задает знак мат единицы
        /// </summary>
        public bool Negative
        {
            get { return negative; }
            set { negative = value; }
        }

        /// <summary>
        /// Получает или задает инвертированность мат единицы
        /// </summary>
        public bool Inverse
        {
            get { return inverse; }
            set { inverse = value; }
        }

        /// <summary>
        /// Получает или задает способ исопльзовани я скобок для операнда
        /// </summary>
        public MItemBrackets Brackets
        {
            get { return brackets; }
            set { brackets = value; }
        }

        /// <summary>
        /// Получает или задает тип мат единицы
        /// </summary>
        public MItemType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Получает или задает происхождение мат единицы
        /// </summary>
        public MItemOrigin Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        /// <summary>
        /// Получает строковое представление мат единицы
        /// </summary>
        public string Text
        {
            get { return text; }
        }
        #endregion

        #region Конструкторы
        /// <summary>
        /// Инициализирует экземпляр класса MItem
        /// </summary>
        public MItem()
        {
            items = new MItemList();
            type = MItemType.Undefined;
            negative = false;
            inverse = false;
            origin = MItemOrigin.Undefined;
            text = "";
        }

        /// <summary>
        /// Инициализирует экземпляр класса MItem копированием другого экземпляра MItem
        /// </summary>
        /// <param name="value">Экземпляр MItem, значения которого будет заимствован</param>
        public MItem(MItem value)
        {
            // Brackets is not copied and keeps its default.
            items = new MItemList(value.Items.ToArray());
            type = value.Type;
            negative = value.Negative;
            inverse = value.Inverse;
            origin = value.Origin;
            text = value.Text;
        }

        /// <summary>
        /// Инициализирует экземпляр класса MItem
        /// </summary>
        /// <param name="items">Коллекция элементов выражения</param>
        /// <param name="Text">Текст выражения</param>
        /// <param name="Type">Тип мат елинцы</param>
        /// <param name="Origin">Происхождение мат елинцы</param>
        /// <param name="Negative">Знак выражения</param>
        /// <param name="Inverse">Факт инвертирования выражения</param>
        public MItem(MItemList items, string Text, MItemType Type, MItemOrigin Origin = MItemOrigin.Undefined, bool Negative = false, bool Inverse = false)
        {
            this.items = new MItemList(items.ToArray());
            type = Type;
            negative = Negative;
            inverse = Inverse;
            origin = Origin;
            text = Text;
        }

        /// <summary>
        /// Инициализирует экземпляр класса MItem
        /// </summary>
        /// <param name="Text">Текст выражения</param>
        public MItem(string Text)
        {
            items = new MItemList();
            type = MItemType.Operand;

            // An empty string throws IndexOutOfRangeException here. "-" alone throws at the digit
            // test, once the sign has been removed.
            if (Text[0] == '-') //знак
            {
                negative = true;
                Text = Text.Remove(0, 1);
            }
            else negative = false;

            inverse = false;

            // Only a leading digit makes a number. Any other first character gives a user-defined
            // name.
            if (char.IsDigit(Text[0])) origin = MItemOrigin.BuiltIn;
            else origin = MItemOrigin.UserDefined;

            if (origin == MItemOrigin.BuiltIn && Text.IndexOf(torronex.LangSelection.sep) > -1)
            {
                // "f99" gives fixed-point text with no exponent part, so the value splits at the
                // separator. Trimming the zeros leaves only the real decimal places.
                string str = Convert.ToDouble(Text).ToString("f99").TrimEnd('0');
                string[] spl = str.Split(torronex.LangSelection.sep);

                if (spl.Length == 2)
                {
                    type = MItemType.Operator;
                    origin = MItemOrigin.BuiltIn;
                    text = "/";

                    // A decimal becomes a "/" operator over two integers. "0.125" gives up = 125
                    // with the separator removed and dn = 10^3 = 1000 before reduction. Any minus
                    // sign stays on the "/" item.
                    double up = Convert.ToDouble(str.Replace(torronex.LangSelection.sep.ToString(), ""));
                    double dn = Math.Pow(10, spl[1].Length);

                    MMath.FractionReduction(ref up, ref dn);

                    items.AddRange(new MItem(up.ToString()), new MItem(dn.ToString()));
                }
                else text = str;
            }
            else text = Text;
        }
        #endregion

        #region Преобразования
        public static implicit operator MItem(int value)
        {
            // A negative int ends up as positive text with Negative set, through the string
            // constructor.
            return new MItem(value.ToString());
        }
        #endregion

        #region Операторы
        /// <summary>
        /// Возвращает противоположную по знаку мат единицу
        /// </summary>
        /// <param name="c1">Мат еинца</param>
        /// <returns>Противоположная по знаку мат единица</returns>
        public static MItem operator -(MItem c1)
        {
            // This goes through Create, so a matrix stays an MMatrix and only the sign flips.
            return Create(c1.Items, c1.Text, c1.Type, c1.Origin, !c1.Negative, c1.Inverse);
        }

        /// <summary>
        /// Вычитает одну мат единицу из другой
        /// </summary>
        /// <param name="c1">Уменьшаемое</param>
        /// <param name="c2">Вычитаемое</param>
        /// <returns>Мат единицу - разницу</returns>
        public static MItem operator -(MItem c1, MItem c2)
        {
            return c1 + (-c2);
        }

        /// <summary>
        /// Складывает две мат единицы
        /// </summary>
        /// <param name="c1">Первое слагаемое</param>
        /// <param name="c2">Второе слагаемое</param>
        /// <returns>Результат сложения</returns>
        public static MItem operator +(MItem c1, MItem c2)
        {
            // This runs before the zero tests, so a + (-a) yields 0 through MathEqual rather than
            // through the general merge.
            if (c1.MathEqual(-c2)) return 0; //a - a = 0
            // 0 becomes an item with text "0" through the int operator, and == then matches any
            // zero whatever its sign.
            if (c1 == 0) return new MItem(c2);
            if (c2 == 0) return new MItem(c1);

            // ToNumber returns int, and the sum converts back through the implicit int operator,
            // so a negative result comes back as positive text with Negative set. Int addition
            // outside a checked context wraps on overflow. An inverted number is a fraction and
            // goes to the cross-multiplication below.
            if (c1.IsNumber() && c2.IsNumber() && !c1.Inverse && !c2.Inverse) return c1.ToNumber() + c2.ToNumber();

            if (c1 is MMatrix && c2 is MMatrix) return (MMatrix)c1 + (MMatrix)c2;
            if (c1 is MMatrix) return (MMatrix)c1 + c2;
            if (c2 is MMatrix) return c1 + (MMatrix)c2;

            //простое сложение по типу двух дробей
            if (!(c1.Text != "*" && c2.Text != "*" && !c1.Inverse && !c2.Inverse))
            {
                // Reached when either side is a product or is inverted. It cross-multiplies a/b +
                // c/d into (a*d + c*b)/(b*d). For 1/2 + 1/3 this gives factor1 = 3, factor2 = 2,
                // denums = 6, and the result (3+2)/6.
                MItemList denum1 = c1.GetDenumeratorList();
                MItemList denum2 = c2.GetDenumeratorList();

                // Products with no inverted factor, such as 2*x + 3*x, skip this block and go on
                // to the merge below.
                if (denum1.Count != 0 || denum2.Count != 0)
                {
                    MItemList num1 = c1.GetNumeratorList();
                    MItemList num2 = c2.GetNumeratorList();

                    MItem factor1 = 1;
                    MItem factor2 = 1;
                    MItem denums = 1;

                    for (int i = 0; i < num1.Count; i++) factor1 *= num1[i];

                    for (int i = 0; i < denum2.Count; i++)
                    {
                        factor1 *= denum2[i];
                        denums *= denum2[i];
                    }

                    for (int i = 0; i < num2.Count; i++) factor2 *= num2[i];

                    for (int i = 0; i < denum1.Count; i++)
                    {
                        factor2 *= denum1[i];
                        denums *= denum1[i];
                    }

                    // A product's sign sits on the product, not on its factors, and the numerator
                    // of a simple item is unsigned. Each addend's sign is therefore moved onto its
                    // cross-multiplied term here.
                    factor1.Negative = c1.Negative ? !factor1.Negative : factor1.Negative;
                    factor2.Negative = c2.Negative ? !factor2.Negative : factor2.Negative;

                    return (factor1 + factor2) / denums; //приводим к простой дроби и возвращаем
                }
            }

            //сложение через объединение
            MItem res = new MItem();
            if (c1.Text == "+" && c2.Text == "+")
            {
                // With the same outer sign the children can share it, so c2's terms are appended
                // to a copy of c1: -(a+b) + -(c+d) = -(a+b+c+d).
                if (c1.Negative == c2.Negative)
                {
                    res = new MItem(c1);

                    res.Items.AddRange(c2.Items);
                }
                else
                {
                    // When the signs differ, each outer sign is pushed into its children and the
                    // result is an unsigned sum: (a+b) + -(c+d) becomes a+b-c-d.
                    int n = 0;
                    MItem[] items = new MItem[c1.Items.Count + c2.Items.Count];

                    for (int i = 0; i < c1.Items.Count; i++, n++)
                    {
                        items[n] = new MItem(c1[i]);
                        if (c1.Negative) items[n].Negative = !items[n].Negative;
                    }

                    for (int i = 0; i < c2.Items.Count; i++, n++)
                    {
                        items[n] = new MItem(c2[i]);
                        if (c2.Negative) items[n].Negative = !items[n].Negative;
                    }

                    res = Create(items, "+", MItemType.Operator, MItemOrigin.BuiltIn, false, false);
                }
            }
            else if (c1.Text == "+") //а если одно из слагаемых аддитивное выражение, объединяем оба выражения в одно
            {
                // item2 is taken unsigned and given a sign relative to the sum's outer sign, so
                // -(a+b) + x becomes -(a+b-x).
                MItem item2 = c2.GetItemWithOptions(true, false);
                res = new MItem(c1);

                if (c1.Negative == c2.Negative)
                    res.Items.Add(item2);
                else
                {
                    item2.Negative = true;
                    res.Items.Add(item2);
                }
            }
            else if (c2.Text == "+")
            {
                MItem item1 = c1.GetItemWithOptions(true, false);
                res = new MItem(c2);

                if (c1.Negative == c2.Negative)
                    res.Items.Add(item1);
                else
                {
                    item1.Negative = true;
                    res.Items.Add(item1);
                }
            }
            else res = MMath.Factor(c1, c2); //если не смогли сложить то выносим общий множитель

            // Every merged sum passes through Factorization. The early returns above do not.
            return MMath.Factorization(res);
        }

        /// <summary>
        /// Умножает одну мат единицу на другую
        /// </summary>
        /// <param name="c1">Первый множитель</param>
        /// <param name="c2">Первый множитель</param>
        /// <returns>Результат произведения</returns>
        public static MItem operator *(MItem c1, MItem c2)
        {
            // The / operator arrives here as c1 times an inverted c2, so for matrices that shape
            // is sent to matrix division.
            if (!c1.Inverse && c2.Inverse)
            {
                if (c1 is MMatrix && c2 is MMatrix) return (MMatrix)c1 / (MMatrix)c2;
                if (c1 is MMatrix) return (MMatrix)c1 / c2;
                if (c2 is MMatrix) return c1 / (MMatrix)c2;
            }
            else
            {
                if (c1 is MMatrix && c2 is MMatrix) return (MMatrix)c1 * (MMatrix)c2;
                if (c1 is MMatrix) return (MMatrix)c1 * c2;
                if (c2 is MMatrix) return c1 * (MMatrix)c2;
            }

            // The result sign is the XOR of the operand signs. The factors below are unsigned
            // copies, and the sign is set once at the end.
            bool sign = c1.Negative != c2.Negative;

            MItem item1 = c1.GetItemWithOptions(true, false);
            MItem item2 = c2.GetItemWithOptions(true, false);

            // The 0 and 1 shortcuts apply only when neither factor is inverted, so an inverted 0
            // never collapses to 0 here.
            if (!item1.Inverse && !item2.Inverse)
            {
                if (item1 == 0 || item2 == 0) return 0;
                if (item1 == 1)
                {
                    item2.Negative = sign;
                    return item2;
                }
                if (item2 == 1)
                {
                    item1.Negative = sign;
                    return item1;
                }
            }

            MItem res;

            // Only the second factor is inverted, so this is a division. The divisor's factors
            // have their inversion flipped, because dividing by b*(1/c) means multiplying by
            // (1/b)*c.
            if (!item1.Inverse && item2.Inverse)
            {
                MItemList lst;
                if (item1.Text == "*" && item2.Text == "*")
                {
                    // The list is created at its final size and filled by index.
                    lst = new MItemList(item1.Items.Count + item2.Items.Count);

                    int ix = 0;

                    for (int i = 0; i < item1.Items.Count; i++)
                    {
                        lst[ix] = item1[i];
                        ix++;
                    }

                    for (int i = 0; i < item2.Items.Count; i++)
                    {
                        lst[ix] = item2[i];
                        lst[ix].Inverse = item2.Inverse ? !lst[ix].Inverse : lst[ix].Inverse;
                        ix++;
                    }
                }
                else if (item1.Text == "*")
                {
                    lst = new MItemList(item1.Items.Count + 1);

                    for (int i = 0; i < item1.Items.Count; i++) lst[i] = item1[i];
                    lst[lst.Count - 1] = item2;
                }
                else if (item2.Text == "*")
                {
                    lst = new MItemList(item2.Items.Count + 1);

                    lst[0] = item1;
                    for (int i = 1; i < lst.Count; i++)
                    {
                        lst[i] = item2[i-1];
                        lst[i].Inverse = item2.Inverse ? !lst[i].Inverse : lst[i].Inverse;
                    }
                }
                else
                {
                    // Two plain numbers are reduced and the results are written back as text. Both
                    // are unsigned here, and item2 stays inverted, so the pair reads up/dn.
                    if (item1.IsNumber() && item2.IsNumber())
                    {
                        double up = item1.ToNumber();
                        double dn = item2.ToNumber();

                        MMath.FractionReduction(ref up, ref dn);

                        item1.text = up.ToString();
                        item2.text = dn.ToString();
                    }

                    lst = new MItemList(2);

                    lst[0] = item1;
                    lst[1] = item2;
                }

                res = Create(lst, "*", MItemType.Operator, MItemOrigin.BuiltIn, false, false);
            }
            else if (!item1.Inverse && !item2.Inverse)
            {
                // This uses c1 and c2, not the unsigned copies, so the sign is already in the
                // product. The early return skips the sign assignment below.
                if (item1.IsNumber() && item2.IsNumber()) return c1.ToNumber() * c2.ToNumber();
                if (item1.Text == "*" && item2.Text == "*")
                {
                    res = new MItem(item1);
                    res.Items.AddRange(item2.Items);
                }
                else if (item1.Text == "*")
                {
                    res = new MItem(item1);
                    res.Items.Add(item2);
                }
                else if (item2.Text == "*")
                {
                    // The result keeps item2's factor order with item1 appended last, which
                    // matters to the order-sensitive ==.
                    res = new MItem(item2);
                    res.Items.Add(item1);
                }
                else res = Create(new MItem[] { item1, item2 }, "*", MItemType.Operator, MItemOrigin.BuiltIn, false, false);
            }
            else res = Create(new MItem[] { item1, item2 }, "*", MItemType.Operator, MItemOrigin.BuiltIn, false, false);
            // The sign is applied after the product is built, so children keep their own signs.
            res.Negative = sign;
            return MMath.PowerSimp(res);
        }

        /// <summary>
        /// Делит одну мат единицу на другую
        /// </summary>
        /// <param name="c1">Дробь</param>
        /// <param name="c2">Знаменатель</param>
        /// <returns>Результат деления</returns>
        public static MItem operator /(MItem c1, MItem c2)
        {
            // c2's sign is kept and its inversion dropped. Dividing by 1 or by an inverted 1
            // returns a copy of c1, while dividing by -1 goes through multiplication.
            if (c2.GetItemWithOptions(false, true) == 1) return Create(c1);
            // This is checked after the divisor test, so 0 divided by anything other than 1,
            // including 0, gives 0.
            if (c1.Text == "0") return 0;
            // x/x gives 1 only under MathEqual, which requires equal sign and inversion.
            if (c1.MathEqual(c2)) return 1;
            // Division is multiplication by c2 with its inversion toggled. The sign stays on the
            // divisor.
            return c1 * Create(c2.Items, c2.Text, c2.Type, c2.Origin, c2.Negative, !c2.Inverse);
        }

        /// <summary>
        /// Возводит мат единицу в степень
        /// </summary>
        /// <param name="c1">Основание</param>
        /// <param name="c2">Показатель степени</param>
        /// <returns>Результат возведения в степень</returns>
        public static MItem operator ^(MItem c1, MItem c2)
        {
            // The zero exponent is tested first, so 0^0 gives 1.
            if (c2 == 0) return 1;
            if (c1 == 0) return 0;
            // This returns c1 itself, not a copy.
            if (c2 == 1) return c1;
            // A negative exponent turns c1^(-n) into 1/(c1^n), using the unsigned exponent.
            if (c2.Negative) return 1 / (c1 ^ c2.GetItemWithOptions(true, false));
            // ToNumber carries the sign, so (-2)^3 gives -8 from Math.Pow. The exponent is
            // non-negative here, and an inverted base or exponent is a fraction that stays a power.
            if (c1.IsNumber() && c2.IsNumber() && !c1.Inverse && !c2.Inverse) return new MItem(Math.Pow(c1.ToNumber(), c2.ToNumber()).ToString());

            if (c1 is MMatrix && !(c2 is MMatrix)) return (MMatrix)c1 ^ c2;

            if (c1.text == "^")
            {
                // C# gives * higher precedence than the ^ operator, so this reads c1[0] ^ (c1[1] *
                // c2). Every MItem expression using ^ follows the same rule, so a + b ^ c means (a
                // + b) ^ c. A negative inner power falls through to the general case below.
                if (!c1.Negative) return c1[0] ^ c1[1] * c2; //(a^b)^c = a^(b*c)
            }
            else if (c1.text == "*")
            {
                // Each factor of a product is raised separately. A negative product first moves
                // its sign onto the first factor of the copy m, so c1 is left as it is:
                // (-(a*b))^2 becomes (-a)^2 * b^2, and the case below turns that into a^2 * b^2.
                MItem m = new MItem(c1);
                if (c1.Negative)
                {
                    m.Negative = false;
                    m[0].Negative = !m[0].Negative;
                }

                for (int i = 0; i < m.Items.Count; i++) m[i] = m[i] ^ c2; // (a*b)^c = (a^c)*(b^c)

                return m;
            }

            // The base slot is a placeholder filled below.
            MItem res = Create(new MItem[] { null, c2 }, "^", MItemType.Operator, MItemOrigin.BuiltIn, false, false);

            // With a numeric exponent the sign is pulled out of the base: (-x)^3 becomes -(x^3)
            // and (-x)^2 becomes x^2. With a symbolic exponent the negative base stays inside.
            if (c1.Negative && c2.IsNumber())
            {
                res[0] = c1.GetItemWithOptions(true, false);

                if (c2.ToNumber() % 2 != 0) res.Negative = true;
            }
            else res[0] = c1;

            return res;
        }

        /// <summary>
        /// Проверка на равенство группирующих элементов мат единиц
        /// </summary>
        /// <param name="c1">Проверяемый элемент</param>
        /// <param name="c2">Элемент для проверки</param>
        /// <returns>Истину если равно, ложь если нет</returns>
        public static bool operator ==(MItem c1, MItem c2)
        {
            // Any two items with text "0" are equal whatever their sign, inversion or type, so -0
            // == 0. Both operands are dereferenced, so comparing with null throws
            // NullReferenceException instead of returning false.
            if (c1.Text == "0" && c2.Text == "0") return true;

            // Children are compared in order, so a*b and b*a differ here. Brackets takes no part
            // in the comparison.
            if (c1.Items.Count != c2.Items.Count || c1.Negative != c2.Negative || c1.Inverse != c2.Inverse || c1.Origin != c2.Origin
                || c1.Text != c2.Text || c1.Type != c2.Type) return false; //проверка общих признаков

            //проверка по элементам
            for (int i = 0, n = c1.Items.Count; i < n; i++) if (c1[i] != c2[i]) return false;

            return true;
        }

        /// <summary>
        /// Проверка на неравенство групирующих элементов мат единиц
        /// </summary>
        /// <param name="c1">Проверяемый элемент</param>
        /// <param name="c2">Элемент для проверки</param>
        /// <returns>Истину если не равно, ложь если равно</returns>
        public static bool operator !=(MItem c1, MItem c2)
        {
            return !(c1 == c2);
        }

        /// <summary>
        /// Проверка на равенство множителей в мат единице
        /// </summary>
        /// <param name="value">Проверяемый элемент</param>
        /// <returns>Истину если равно, ложь если нет</returns>
        public bool FactorEqual(MItem value)
        {
            // This works like == except that this item's own Inverse is ignored. Children are
            // still compared with their inversion.
            if (Text == "0" && value.Text == "0") return true;

            if (Items.Count != value.Items.Count || Negative != value.Negative || Origin != value.Origin || Text != value.Text
                || Type != value.Type) return false; //проверка общих признаков

            for (int i = 0, n = Items.Count; i < n; i++) if (this[i] != value[i]) return false;

            return true;
        }

        /// <summary>
        /// Проверка на математически равенство мат единицы
        /// </summary>
        /// <param name="value">Проверяемый элемент</param>
        /// <returns>Истину если равно, ложь если нет</returns>
        public bool MathEqual(MItem value)
        {
            if (text != value.Text) return false;
            // Sums and products keep the order-sensitive comparison. Every other text needs the
            // same sign, inversion and child count, and its children are matched in any order.
            // Type and Origin are not checked.
            if (Text == "+" || Text == "*") return this == value;

            if (negative == value.Negative && inverse == value.Inverse && Items.Count == value.Items.Count)
            {
                // The arrays start at zero and -1 marks a child already paired. Each child pairs
                // at most once, so a duplicate needs a duplicate partner.
                int[] matched1 = new int[Items.Count];
                int[] matched2 = new int[Items.Count];

                for (int i = 0, n = Items.Count; i < n; i++) for (int j = 0; j < n; j++)
                        if (matched1[i] != -1 && matched2[j] != -1 && this[i] == value[j])
                        {
                            matched1[i] = -1;
                            matched2[j] = -1;
                        }

                for (int i = 0, n = Items.Count; i < n; i++) if (matched1[i] != -1 || matched2[i] != -1) return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Определяет, равен ли указанный объект Object текекущему
        /// </summary>
        /// <param name="obj">Проверяемый объект Object</param>
        /// <returns>Истину если равно, ложь если нет</returns>
        public override bool Equals(Object obj)
        {
            // The cast throws InvalidCastException for objects that are not MItem. A null argument
            // gets through the cast and throws inside ==.
            return (this == (MItem)obj);
        }

        /// <summary>
        /// Служит хэш-функцией для данного типа Object
        /// </summary>
        /// <returns>Хэш-код</returns>
        public override int GetHashCode()
        {
            // The hash stays per instance while == is structural, so hash-based collections find
            // only the same instance, not an equal one.
            return base.GetHashCode();
        }

        /// <summary>
        /// Создает и возвращает мат единицу
        /// </summary>
        /// <param name="Item">Структура мат единицы</param>
        /// <returns>Мат единица</returns>
        public static MItem Create(MItem Item)
        {
            // Matrices are recognised by text equal to the localised matrix function name, so
            // copies keep the MMatrix type. Type and Origin are not passed to MMatrix.
            if (Item.Text == torronex.LangSelection.Functions[torronex.Function.matrix]) return new MMatrix(Item.Items, Item.Negative,
                Item.Inverse);
            else return new MItem(Item);
        }

        /// <summary>
        /// Создает и возвращает мат единицу
        /// </summary>
        /// <param name="Items">Элементы структуры мат единицы</param>
        /// <param name="Text">Текст мат единицы</param>
        /// <param name="Type">Тип мат единицы</param>
        /// <param name="Origin">Происхождение мат единицы</param>
        /// <param name="Negative">Знак мат единицы</param>
        /// <param name="Inverse">Ивертированность мат единицы</param>
        /// <returns>Мат единица</returns>
        public static MItem Create(MItem[] Items, string Text, MItemType Type, MItemOrigin Origin = MItemOrigin.Undefined, bool Negative = false, bool Inverse = false)
        {
            if (Text == torronex.LangSelection.Functions[torronex.Function.matrix]) return new MMatrix(new MItemList(Items), Negative, Inverse);
            else return new MItem(new MItemList(Items), Text, Type, Origin, Negative, Inverse);
        }

        /// <summary>
        /// Создает и возвращает мат единицу
        /// </summary>
        /// <param name="Items">Элементы структуры мат единицы</param>
        /// <param name="Text">Текст мат единицы</param>
        /// <param name="Type">Тип мат единицы</param>
        /// <param name="Origin">Происхождение мат единицы</param>
        /// <param name="Negative">Знак мат единицы</param>
        /// <param name="Inverse">Ивертированность мат единицы</param>
        /// <returns>Мат единица</returns>
        public static MItem Create(MItemList Items, string Text, MItemType Type, MItemOrigin Origin, bool Negative, bool Inverse)
        {
            if (Text == torronex.LangSelection.Functions[torronex.Function.matrix]) return new MMatrix(Items, Negative, Inverse);
            else return new MItem(Items, Text, Type, Origin, Negative, Inverse);
        }
        #endregion

        #region Методы
        /// <summary>
        /// Возвращает список мат единиц из числителя текущей мат единицы
        /// </summary>
        /// <returns>Список из числителя текущей мат единицы</returns>
        public MItemList GetNumeratorList()
        {
            MItemList value = new MItemList();

            if (text == "*")
            {
                // Non-inverted factors of a product are returned as they are, signs included, and
                // the product's own sign is not applied. A simple item gives its unsigned copy,
                // while an inverted one gives an empty list.
                for (int i = 0; i < items.Count; i++) if (!items[i].Inverse) value.Add(items[i]);
            }
            else if (!Inverse) value.Add(GetItemWithOptions(true, false));

            return value;
        }

        /// <summary>
        /// Возвращает список мат единиц из знаменателя текущей мат единицы
        /// </summary>
        /// <returns>Список из знаменателя текущей мат единицы</returns>
        public MItemList GetDenumeratorList()
        {
            MItemList value = new MItemList();

            if (text == "*")
            {
                // Inverted factors come back with inversion cleared and sign kept. An inverted
                // simple item comes back with both cleared.
                for (int i = 0; i < items.Count; i++) if (items[i].Inverse) value.Add(items[i].GetItemWithOptions(false, true));
            }
            else if (Inverse) value.Add(GetItemWithOptions(true, true));

            return value;
        }

        /// <summary>
        /// Возвращает копию текущей мат единицы с указанными параметрами
        /// </summary>
        /// <param name="unSigned">Знак мат единицы</param>
        /// <param name="unInversed">Инвертированность мат единицы</param>
        /// <returns>Копия с новыми предпочтениями</returns>
        public MItem GetItemWithOptions(bool unSigned, bool unInversed)
        {
            // true clears the flag and false keeps it. Create keeps matrices as MMatrix.
            return Create(items, text, type, origin, !unSigned && negative, !unInversed && inverse);
        }

        /// <summary>
        /// Возвращает истину если мат единица является константой иначе ложь
        /// </summary>
        /// <returns>Истину если мат единица является константой иначе ложь</returns>
        public bool IsNumber()
        {
            // Decimal input becomes a "/" operator, so only integer literals count as numbers.
            return type == MItemType.Operand && origin == MItemOrigin.BuiltIn;
        }

        /// <summary>
        /// Возвращает числовое значение мат единицы
        /// </summary>
        /// <returns>Числовое значение мат единицы</returns>
        public int ToNumber()
        {
            // Inverse is ignored, so an inverted "2" yields 2. Convert.ToInt32 throws
            // FormatException for non-integer text and OverflowException beyond the int range.
            if (IsNumber()) return Convert.ToInt32((Negative ? "-" : "") + text);
            else throw new Exception("Невозможно конвертировать в число");
        }
        #endregion

        #region Вывод в строку
        /// <summary>
        /// Преобразует мат единицу в строковое представление
        /// </summary>
        /// <returns>Строковое представление мат единицы</returns>
        public override string ToString()
        {
            return ToString(MItemBrackets.None, Text, Inverse);
        }

        private string DisplayInverse(string value, bool inverse, MItemType type)
        {
            if (inverse)
            {
                // Operators behind "1/" are wrapped in braces so that 1/{a+b} cannot be read as
                // 1/a+b.
                if (type == MItemType.Operator) return "1/" + SetBrackets(value, MItemBrackets.Invisible); //деление всегда нужно выделять
                else return "1/" + value;
            }
            else return value;
        }

        private string SetBrackets(string value, MItemBrackets Brackets)
        {
            // Visible uses parentheses and Invisible uses braces.
            if (Brackets == MItemBrackets.Visible) return '(' + value + ')';
            else if (Brackets == MItemBrackets.Invisible) return '{' + value + '}';
            else return value;
        }

        private MItemBrackets Recomend(MItem value, MItemBrackets Oper, string args)
        {
            // None stays None. Otherwise a negative value, or an inverted one under "^", always
            // keeps the requested bracket kind, so 4^{1/2} cannot be read as 4^1/2.
            if (Oper == MItemBrackets.None) return MItemBrackets.None;

            if (Oper == MItemBrackets.Invisible)
            {
                if (value.negative || (value.inverse && args == "^")) return MItemBrackets.Invisible;

                // Operands, functions and operators whose torronex.Conversion.Priority is 8 to 10
                // need no braces, except such operators directly under "^".
                if (value.type == MItemType.Operand || value.type == MItemType.Function || (torronex.Conversion.Priority(value.Text) >= 8
                    && torronex.Conversion.Priority(value.Text) <= 10 && args != "^")) return MItemBrackets.None;

                return MItemBrackets.Invisible;
            }

            if (Oper == MItemBrackets.Visible)
            {
                if (value.negative || (value.inverse && args == "^")) return MItemBrackets.Visible;

                if (value.type == MItemType.Operand || value.type == MItemType.Function ||
                    (torronex.Conversion.Priority(value.Text) >= 8 && torronex.Conversion.Priority(value.Text) <= 10)) return MItemBrackets.None;

                return MItemBrackets.Visible;
            }

            return MItemBrackets.Visible;
        }

        private string ToString(MItemBrackets Oper, string OperTxt, bool DispInverse)
        {
            string result = "";

            string sign = negative ? "-" : "";

            switch (type)
            {
                case MItemType.Operator:
                    if (Text == "^" && Items.Count == 2)
                    {
                        result = items[0].ToString(MItemBrackets.Visible, Text, items[0].Inverse) + Text + items[1].ToString(
                            MItemBrackets.Invisible, Text, items[1].Inverse);
                    }
                    else if (Text == "+")
                    {
                        result = items[0].ToString(MItemBrackets.None, Text, items[0].Inverse);

                        for (int i = 1, n = Items.Count; i < n; i++)
                        {
                            if (items[i].Negative)
                            {
                                MItem mItem = new MItem(items[i]);
                                mItem.Negative = false;

                                // Negative terms print as "-" plus their unsigned form in
                                // parentheses where Recomend asks for them, so a-(b+c) keeps its
                                // grouping.
                                result += "-" + mItem.ToString(MItemBrackets.Visible, "-", mItem.Inverse);
                            }
                            else result += "+" + items[i].ToString(MItemBrackets.None, Text, items[i].Inverse);
                        }
                        // The sum's own sign is prefixed later, giving -(a+b).
                        if (negative) result = SetBrackets(result, MItemBrackets.Visible); //если само перед скобками стоит –, такое бывает редко
                    }
                    else if (Text == "*")
                    {
                        string numText = "";
                        string denText = "";

                        MItemList lstNum = GetNumeratorList();
                        MItemList lstDen = GetDenumeratorList();

                        // A product with only denominator factors prints "1" above the line.
                        if (lstNum.Count > 0)
                        {
                            for (int i = 0; i < lstNum.Count; i++)
                            {
                                MItemBrackets br;
                                // Operator factors get braces when the numerator has several
                                // factors, and parentheses when a lone factor sits over a
                                // denominator.
                                if (lstNum[i].Type == MItemType.Operator)
                                    br = lstNum.Count > 1 ? MItemBrackets.Invisible
                                        : lstDen.Count > 0 ? MItemBrackets.Visible : MItemBrackets.None;
                                else br = MItemBrackets.None;

                                numText += lstNum[i].ToString(br, Text, false) + Text;
                            }
                            // This removes the trailing "*" left by the loop.
                            numText = numText.TrimEnd(Text[0]);
                        }
                        else numText = "1";

                        if (lstDen.Count > 0 && lstNum.Count > 1) numText = SetBrackets(numText, MItemBrackets.Invisible); //если числитель это дробь 
                        //то его нужните выделить

                        if (lstDen.Count > 0)
                        {
                            for (int i = 0; i < lstDen.Count; i++)
                            {
                                MItemBrackets br;
                                if (lstDen[i].Type == MItemType.Operator) br = lstDen.Count > 1 ? MItemBrackets.Invisible : MItemBrackets.Visible;
                                else br = MItemBrackets.None;

                                denText += lstDen[i].ToString(br, Text, false) + Text;
                            }
                            denText = denText.TrimEnd(Text[0]);
                        }

                        // For example, a*(1/b)*(1/c) prints as a/{b*c}.
                        if (lstDen.Count > 1) denText = SetBrackets(denText, MItemBrackets.Invisible); //если знаменатель скобок требует

                        if (lstDen.Count == 0) result += numText;
                        else result = numText + "/" + denText;

                        // Under "/" or "^" the caller's bracket kind is used as it is, bypassing
                        // Recomend.
                        if (OperTxt == "/" || OperTxt == "^") return SetBrackets(sign + DisplayInverse(result, DispInverse,
                            MItemType.Operator), Oper);
                    }
                    else
                    {
                        // Any other operator must have exactly two children, or this throws.
                        if (Items.Count == 2)
                        {
                            result = items[0].ToString(MItemBrackets.Visible, Text, items[0].Inverse) + Text + items[1].ToString(
                                MItemBrackets.Visible, Text, items[1].Inverse);

                            if (negative) result = SetBrackets(result, MItemBrackets.Visible);
                        }
                        else throw new Exception("Невозможно конвертировать в строку 2");
                    }

                    return SetBrackets(sign + DisplayInverse(result, DispInverse, MItemType.Operator), Recomend(this, Oper, OperTxt));

                case MItemType.Function:
                    result += Text + "(" + items[0].ToString(MItemBrackets.None, Text, items[0].Inverse);
                    for (int i = 1, n = Items.Count; i < n; i++) result += torronex.LangSelection.fun + items[i].ToString(
                        MItemBrackets.None, Text, items[i].Inverse);

                    // The closing parenthesis is added after the "1/" prefix, so an inverted
                    // function prints as 1/f(x).
                    return SetBrackets(sign + DisplayInverse(result, DispInverse, MItemType.Function) + ")", 
                        Recomend(this, Oper, OperTxt));

                case MItemType.Bracket:
                    // A Bracket item always prints in parentheses and passes its inversion on to
                    // its child.
                    return SetBrackets(sign + items[0].ToString(MItemBrackets.None, Text, DispInverse), MItemBrackets.Visible);

                case MItemType.Operand:
                    // Zero prints without sign, inversion or "1/".
                    if (text == "0") return SetBrackets(text, Recomend(this, Oper, OperTxt));

                    return SetBrackets(sign + DisplayInverse(text, DispInverse, MItemType.Operand), Recomend(this, Oper, OperTxt));

                default:
                    throw new Exception("Невозможно конвертировать в строку 1");
            }
        }
        #endregion
    }
}
