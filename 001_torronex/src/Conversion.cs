/*
 * Converts an infix expression string into postfix order with a shunting-yard scan. ToPostfix
 * splits the string into tokens and ranks each one with Priority. It then hands each token to the
 * virtual Push hooks, which are empty here and are left to move items between stack and result.
 * ToPostfix sets prior to the rank of the last bracket, function or operator it handed on, and its
 * popping loops end only when PushFromStack lowers prior or shrinks stack. ArgumentCounts tracks
 * how many arguments each open function call has collected.
 */
using System;
using System.Collections;

namespace torronex
{
    public class Conversion
    {
        #region Variables

        #region Protected variables

        /// <summary>
        /// Holds one counter per open function call: it starts at 1 when a name followed by a
        /// bracket is met, and each argument separator adds 1 to the top counter.
        /// </summary>
        protected Stack ArgumentCounts;
        protected Stack result;
        protected Stack stack;
        /// <summary>
        /// Rank of the latest bracket, function or operator handed to a hook. It is 0 after an
        /// opening bracket, so loops guarded by prior &gt; 0 stop there.
        /// </summary>
        protected int prior;

        #endregion

        #endregion

        #region Protected methods

        /// <summary>
        /// ToPostfix calls this to move one item off stack into result; its loops end only if an
        /// override lowers prior or empties stack.
        /// </summary>
        protected virtual void PushFromStack()
        {
        }

        protected virtual void PushOperand(ref string value)
        {
        }

        /// <summary>
        /// child is the operand count: 2 for a binary operator, 1 for a unary operator or for "!".
        /// </summary>
        protected virtual void PushOperator(ref string value, int child)
        {
        }

        protected virtual void PushFunction(ref string value)
        {
        }

        protected virtual void PushBracket(ref string value)
        {
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Any unlisted string, operand and function names included, ranks 12. In "a+b*c", "+"
        /// ranks 7 and "*" ranks 8, so "*" leaves the stack first.
        /// </summary>
        public static int Priority(string value)
        {
            // The argument separator comes from LangSelection and is not a constant, so it is
            // matched before the switch; it shares rank 0 with the brackets.
            if (value == LangSelection.fun.ToString())
                return 0;
            switch (value)
            {
                case Bracket.LeftVisible:
                case Bracket.LeftInvisible:
                case Bracket.RightVisible:
                case Bracket.RightInvisible:
                    return 0;
                // The lowest real operators rank 1, so a closing bracket, which pops while prior
                // is above 0, empties them together with everything stronger.
                case "=":
                case "—":
                    return 1;
                case "≡":
                case "≠":
                case "←":
                case ":":
                    return 5;
                case "|":
                case "¤":
                case "&":
                case "<":
                case ">":
                case "≤":
                case "≥":
                    return 6;
                case "%":
                case "±":
                case "$":
                case "+":
                case "-":
                    return 7;
                case "*":
                case "†":
                    return 8;
                case "/":
                    return 9;
                case "^":
                    return 10;
                case "~":
                case "!":
                    return 11;
                default:
                    return 12;
            }
        }

        #endregion

        #region Public static methods

        public static bool IsParam(ref char value)
        {
            // Characters that may belong to a name or number; a run of them becomes one token in
            // ToPostfix. The ref argument is only read.
            return (Char.IsLetterOrDigit(value) || value == LangSelection.sep || value == '°');
        }

        #endregion

        #region Protected methods

        protected Stack ToPostfix(ref string value)
        {
            // An empty input becomes "#", which is not a parameter character and ranks 12, so it
            // reaches PushOperand as a single operand.
            if (value == String.Empty)
                value = Symbol.EmptyOperand;

            prior = 0;

            stack = new Stack();
            ArgumentCounts = new Stack();
            result = new Stack();

            var previous = " "; // предыдущий операнд
            var current = " "; // текущий операнд
            var chr = value[0]; // первый символ исходной строки

            var prevP = false; // предыдущий операнд был параметром?
            var pos = 0; // позиция операнда
            var nextParam = IsParam(ref chr); // является ли первый символ параметром
            var i = 0;
            var priority = 0; // приоритет операнда

            var sLen = value.Length;
            
            var prevPriority = 0; // приоритет предыдущего операнда

            while (i < sLen) // проверяем все символы
            {
                var param = nextParam;

                if (!param)
                    current = chr.ToString();
                
                // One-character lookahead; past the end a space is used, which is not a parameter
                // character and so closes any pending run.
                chr = (sLen - 1 > i) ? value[i + 1] : ' '; // расчёт следующего символа
                nextParam = IsParam(ref chr);

                if (param) // является ли текущий символ параметром
                {
                    // pos marks where a run of parameter characters starts. For "sin(x)" the run
                    // covers positions 0 to 2 and "sin" is emitted once the next character "(" is
                    // not a parameter.
                    if (param != prevP)
                        pos = i;

                    if (nextParam)
                    {
                        // этот и предыдущий символы — параметры, продолжаем их складывать
                        ++i;
                        prevP = param;
                        continue;
                    }
                    
                    current = value.Substring(pos, i - pos + 1); // нашли параметр, запишем его в текущий операнд
                }

                priority = Priority(current);

                switch (priority)
                {
                    case 0:
                        if (current == Bracket.LeftVisible || current == Bracket.LeftInvisible) // открывающая скобка
                        {
                            PushBracket(ref current);
                            prior = Priority(current);
                        }
                        else if (current == Bracket.RightVisible || current == Bracket.RightInvisible) // закрывающая скобка
                        {
                            while (prior > 0)
                                PushFromStack();
                            // The extra call after the loop removes the bracket itself, whose rank
                            // is 0.
                            PushFromStack();
                        }
                        else if (current == LangSelection.fun.ToString()) // разделитель аргументов функции
                        {
                            // Pop on an empty Stack throws, so a separator outside any function
                            // call fails here.
                            ArgumentCounts.Push(((int) ArgumentCounts.Pop() + 1));

                            while (prior > 0)
                                PushFromStack();
                        }
                        break;
                    case 12: // функция или операнд
                        if (chr == Bracket.LeftVisible[0] || chr == Bracket.LeftInvisible[0]) // за именем следует скобка — это функция
                        {
                            // Replacing the lookahead makes the next pass read the function's
                            // opening bracket as "{" whatever was typed, since a non-parameter
                            // token is taken from chr.
                            chr = Bracket.LeftInvisible[0];
                            ArgumentCounts.Push(1);

                            while (prior >= priority)
                                PushFromStack();

                            PushFunction(ref current);
                            prior = Priority(current);
                        }
                        else
                            PushOperand(ref current);
                        break;
                
                    default: // оператор
                        // определяем является ли текущий символ унарным
                        {
                            var prevOperIsBracket = (previous == Bracket.RightInvisible || previous == Bracket.RightVisible);

                            // An operator is unary when it comes first, after an opening bracket
                            // or separator, or after an operator other than "!". In "a*-b" the "-"
                            // is unary, while "a-b", "(a)-b" and "a!-b" make it binary.
                            var unaryOperator = i == 0 ||
                                              (
                                                (prevPriority == 0 && !prevOperIsBracket)
                                                || (prevPriority > 0 && prevPriority < 12 &&
                                                    previous != "!")
                                              );
                            // A unary operator is pushed without popping, so it binds to the
                            // operand that follows it.
                            if (!unaryOperator)
                                while (prior >= priority) // если приоритет текущего знака выше, то стоящие в стеке более приоритетные знаки вытаскиваем в выходную строку
                                    PushFromStack();

                            PushOperator(ref current, ((!unaryOperator) && current != "!") ? 2 : 1);
                            prior = Priority(current);
                        }
                        break;
                }

                prevPriority = priority;
                previous = current;

                ++i;
                prevP = param;
            }

            // Whatever operators remain after the scan are flushed to result, and this loop ends
            // only when PushFromStack shrinks stack.
            while (stack.Count > 0)
                PushFromStack(); // сбрасываем в выходную строку математические операции, оставшиеся в стеке

            return result;
        }

        #endregion
    }
}
