/*
 * Signals an undefined variable during evaluation, keeping its name and prefixing it to the
 * standard error text.
 */
using System;
using TalviMex.Manager;

namespace TalviMex.Math.Numeric
{
	public class VariableNotDefinedException : EvaluationException
	{
		public string Variable;
		public VariableNotDefinedException(string Variable, Exception InnerException ) : base( Error.VARIABLENOTDEFINED, InnerException, Variable+EvaluationException.GetErrorText( Error.VARIABLENOTDEFINED ))	{ this.Variable = Variable; }
	}
}
