using System;
using System.Collections.Generic;
using NuLib;
using SyLib;
using torronex;

namespace SMathDecision
{
    /// <summary>
    /// How an answer was found: by NuLib (numbers) or by SyLib (symbols).
    /// </summary>
    public enum CalculateType { Number, Symbol }

    /// <summary>
    /// One definition of a sheet, made from a ":" region: a variable and its value, or a user
    /// function with its parameters' names and its body.
    /// </summary>
    public class Parametr
    {
        /// <summary>
        /// The variable's or the function's name.
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// The function's parameters; null for a variable.
        /// </summary>
        public readonly string[] Arguments;
        /// <summary>
        /// The variable's value, or the function's body, as a postfix image.
        /// </summary>
        public readonly EquImage[] Value;
        /// <summary>
        /// The definitions a function's body sees: those above its own region.
        /// </summary>
        public readonly ParamWizard Scope;

        public Parametr(string name, EquImage[] value)
            : this(name, null, value, null)
        {
        }

        public Parametr(string name, string[] arguments, EquImage[] body, ParamWizard scope)
        {
            Name = name;
            Arguments = arguments;
            Value = body;
            Scope = scope ?? new ParamWizard(new Parametr[0]);
        }
    }

    /// <summary>
    /// The definitions that a region sees, in the order of the sheet; a later one hides an earlier
    /// one of the same name.
    /// </summary>
    public class ParamWizard
    {
        List<Parametr> parameters;

        public ParamWizard(Parametr[] parameters)
        {
            this.parameters = new List<Parametr>(parameters);
        }

        public Parametr[] Parameters
        {
            get { return parameters.ToArray(); }
        }

        public void Add(Parametr value)
        {
            parameters.Add(value);
        }

        /// <summary>
        /// The last definition of a variable (arguments -1) or of a function with this many
        /// parameters; null when there is none.
        /// </summary>
        public Parametr Find(string name, int arguments)
        {
            for (int i = parameters.Count - 1; i >= 0; i--)
                if (parameters[i].Name == name && (parameters[i].Arguments == null ? -1 : parameters[i].Arguments.Length) == arguments)
                    return parameters[i];
            return null;
        }
    }

    /// <summary>
    /// Computes a region's answer. Known values and user functions are put into the image first;
    /// integral, solve, sum, product and if go to NuLib.Approximations, the derivative to SyLib,
    /// the rest to NuLib.Equation (numeric) or SyLib's Simplify (symbolic). A failure becomes
    /// the text of its Error, and the bound control is told so that it draws it as a warning.
    /// </summary>
    public class Decision
    {
        // Rows of the Functions dialog that name these functions (LangSelection.FunctionName).
        const int DiffRow = 0, IntegralRow = 44, SumRow = 53, ProductRow = 54, IfRow = 68, SolveRow = 70;

        MathControl control;

        public Decision(MathControl control)
        {
            this.control = control;
        }

        /// <summary>
        /// The numeric answer of an expression (without its "=").
        /// </summary>
        public EquImage[] NumericCalculation(EquImage[] expression, ParamWizard p)
        {
            try
            {
                EquImage[] result = new Equation().Calculate(ReduceAll(expression, p, false)).ToEI();
                SetError(null);
                return result;
            }
            catch (Exception e)
            {
                return ErrorImage(e);
            }
        }

        /// <summary>
        /// The symbolic answer of an expression (without its "—").
        /// </summary>
        public EquImage[] SymbolicEI(EquImage[] expression, ParamWizard p)
        {
            try
            {
                EquImage[] result = Symbolic(ReduceAll(expression, p, true), null);
                SetError(null);
                return result;
            }
            catch (Exception e)
            {
                return ErrorImage(e);
            }
        }

        /// <summary>
        /// Makes the definition of a ":" image: a variable gets its value computed (or, when that
        /// fails, its expression with the known values put in), a function keeps its body with
        /// the known values put in. Null, and the error told to the control, when the image is no
        /// definition.
        /// </summary>
        public Parametr Define(EquImage[] definition, ParamWizard p)
        {
            try
            {
                EquImage top = definition[definition.Length - 1];
                if (top.Type != EquType.Operator || top.Text != ":" || top.ChildCount != 2)
                    throw new SSException(Error.CanNotParse);
                OPZAlg[] sides = OPZAlg.Localizer(definition, definition.Length - 1);
                EquImage[] left = sides[0].arr;
                EquImage name = left[left.Length - 1];
                Parametr result;
                if (left.Length == 1 && name.Type == EquType.Operand && !MathMethods.IsNumber(name.Text))
                {
                    EquImage[] value;
                    try
                    {
                        value = ValueImage(new Equation().Calculate(ReduceAll(sides[1].arr, p, false)));
                    }
                    catch (VariableNotDefinedException)
                    {
                        value = ReduceAll(sides[1].arr, p, true);
                    }
                    result = new Parametr(name.Text, value);
                }
                else if (name.Type == EquType.Function && left.Length == name.ChildCount + 1)
                {
                    string[] arguments = new string[name.ChildCount];
                    for (int i = 0; i < arguments.Length; i++)
                    {
                        if (left[i].Type != EquType.Operand || MathMethods.IsNumber(left[i].Text))
                            throw new SSException(Error.CanNotParse);
                        arguments[i] = left[i].Text;
                    }
                    result = new Parametr(name.Text, arguments, Substitute(sides[1].arr, p, new List<string>(arguments)),
                        new ParamWizard(p.Parameters));
                }
                else
                    throw new SSException(Error.CanNotParse);
                SetError(null);
                return result;
            }
            catch (Exception e)
            {
                ErrorImage(e);
                return null;
            }
        }

        void SetError(string text)
        {
            if (control != null)
                control.ErrorText = text;
        }

        EquImage[] ErrorImage(Exception e)
        {
            // The engines throw SSException, or Exception with an Error's text; anything else
            // comes from an image with operands missing.
            string text = e.Message;
            if (e is System.Threading.ThreadAbortException)
                text = LangSelection.Errors[Error.ProcessingInterruptedByUser];
            else if (!(e is SSException) && e.GetType() != typeof(Exception))
                text = LangSelection.Errors[Error.ExampleIncorrect];
            SetError(text);
            return new EquImage[] { new EquImage(text, EquType.Operand, 0) };
        }

        static bool IsNamed(string text, int row, string name)
        {
            return text == name || (row < LangSelection.FunctionName.Length && text == LangSelection.FunctionName[row]);
        }

        /// <summary>
        /// A value as an image to put into another one: a real number keeps all its digits.
        /// </summary>
        static EquImage[] ValueImage(TNumber value)
        {
            if (value.obj is TDouble)
                return new EquImage[] { new EquImage(value.ToDouble().ToString("R"), EquType.Operand, 0) };
            return value.ToEI();
        }

        static EquImage[] Copy(EquImage[] value)
        {
            EquImage[] result = new EquImage[value.Length];
            for (int i = 0; i < value.Length; i++)
                result[i] = new EquImage(value[i]);
            return result;
        }

        EquImage[] ReduceAll(EquImage[] value, ParamWizard p, bool symbolic)
        {
            int length;
            OPZAlg.Localizer(value, value.Length - 1, out length);
            // The last token's tree must take the whole image, or the text was no expression.
            if (length + 1 != value.Length)
                throw new SSException(Error.ExampleIncorrect);
            return Reduce(value, p, new List<string>(), symbolic);
        }

        /// <summary>
        /// Only puts the known values in, leaving the bound names and every call as they are.
        /// </summary>
        static EquImage[] Substitute(EquImage[] value, ParamWizard p, List<string> bound)
        {
            List<EquImage> result = new List<EquImage>();
            foreach (EquImage item in value)
            {
                Parametr par = (item.Type == EquType.Operand && !bound.Contains(item.Text)) ? p.Find(item.Text, -1) : null;
                if (par != null)
                    result.AddRange(Copy(par.Value));
                else
                    result.Add(new EquImage(item));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Rewrites the tree that ends with the last token: known values and user functions put
        /// in, and the functions computed here replaced by their results. The names in bound are
        /// variables of an enclosing integral, sum, product, solve or derivative.
        /// </summary>
        EquImage[] Reduce(EquImage[] value, ParamWizard p, List<string> bound, bool symbolic)
        {
            EquImage top = value[value.Length - 1];
            if (top.Type == EquType.Operand)
            {
                Parametr par = bound.Contains(top.Text) ? null : p.Find(top.Text, -1);
                return par != null ? Copy(par.Value) : new EquImage[] { new EquImage(top) };
            }
            OPZAlg[] args = OPZAlg.Localizer(value, value.Length - 1);
            if (top.Type == EquType.Function)
            {
                bool sum = IsNamed(top.Text, SumRow, "sum"), product = IsNamed(top.Text, ProductRow, "product");
                bool integral = IsNamed(top.Text, IntegralRow, "integral"), solve = IsNamed(top.Text, SolveRow, "solve");
                Approximations approximations = new Approximations();
                if (IsNamed(top.Text, DiffRow, "diff") && args.Length == 2)
                {
                    EquImage[] derivative = Symbolic(Reduce(args[0].arr, p, Bind(bound, args[1].arr), true), args[1].arr);
                    return Reduce(derivative, p, bound, symbolic);
                }
                if (!symbolic && (((sum || product || integral) && args.Length == 4) || (solve && args.Length == 2)))
                {
                    EquImage[] expression = Reduce(args[0].arr, p, Bind(bound, args[1].arr), false);
                    if (solve)
                        return ValueImage(approximations.NumericSolve(expression, args[1].arr));
                    EquImage[] bottom = Reduce(args[2].arr, p, bound, false), upper = Reduce(args[3].arr, p, bound, false);
                    if (integral)
                        return ValueImage(approximations.NumericIntegration(expression, args[1].arr, bottom, upper));
                    return approximations.SymbolIteration(expression, args[1].arr, bottom, upper, sum);
                }
                if (!symbolic && IsNamed(top.Text, IfRow, "if") && args.Length == 3)
                {
                    EquImage[] chosen = approximations.IfFunction(Reduce(args[0].arr, p, bound, false), args[1].arr, args[2].arr);
                    return Reduce(chosen, p, bound, false);
                }
            }
            EquImage[][] reduced = new EquImage[args.Length][];
            for (int i = 0; i < args.Length; i++)
                reduced[i] = Reduce(args[i].arr, p, bound, symbolic);
            Parametr function = top.Type == EquType.Function ? p.Find(top.Text, args.Length) : null;
            List<EquImage> result = new List<EquImage>();
            if (function == null)
            {
                foreach (EquImage[] item in reduced)
                    result.AddRange(item);
                result.Add(new EquImage(top));
                return result.ToArray();
            }
            // A user function: its body with each parameter replaced by the argument's image,
            // then reduced with the definitions the body sees.
            foreach (EquImage item in function.Value)
            {
                int index = item.Type == EquType.Operand ? Array.IndexOf(function.Arguments, item.Text) : -1;
                if (index >= 0)
                    result.AddRange(Copy(reduced[index]));
                else
                    result.Add(new EquImage(item));
            }
            return Reduce(result.ToArray(), function.Scope, bound, symbolic);
        }

        static List<string> Bind(List<string> bound, EquImage[] variable)
        {
            List<string> result = new List<string>(bound);
            if (variable.Length == 1)
                result.Add(variable[0].Text);
            return result;
        }

        /// <summary>
        /// SyLib's simplified form of an image, or its derivative by variable when one is given.
        /// </summary>
        static EquImage[] Symbolic(EquImage[] value, EquImage[] variable)
        {
            MItem item = MPrepare.Proceed(Expression.Parse(new ArrayOfEquImage2String().Convert(value)));
            if (variable != null)
            {
                if (variable.Length != 1 || variable[0].Type != EquType.Operand || MathMethods.IsNumber(variable[0].Text))
                    throw new SSException(Error.INCORRECT_VARIABLE_INFO);
                item = MPrepare.Proceed(Expression.Differentiate(item, variable[0].Text));
            }
            return new String2ArrayOfEquImage().Convert(Expression.Simplify(item).ToString());
        }
    }
}
