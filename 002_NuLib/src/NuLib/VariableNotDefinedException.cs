/*
 * Exception for a variable that has no definition. It keeps the variable's name and builds its
 * message as that name followed by the standard error text.
 */
using System;
using torronex;

namespace NuLib
{
    public class VariableNotDefinedException : SSException
    {
        public string Variable;
        public VariableNotDefinedException(string Variable, Exception InnerException)
            : base(Error.VariableNotDefinedException, InnerException, Variable + SSException.GetErrorText(Error.VariableNotDefinedException))
        {
            this.Variable = Variable;
        }
    }
}
