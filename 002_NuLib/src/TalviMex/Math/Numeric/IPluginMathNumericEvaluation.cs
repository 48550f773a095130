/*
 * Declares the contract for plugins that compute a numeric result for a term from evaluated number
 * arguments.
 */
using TalviMex.Manager;
using TalviMex.Math;
using TalviMex.Math.Symbolic;

namespace TalviMex.Math.Numeric
{
	public interface IPluginMathNumericEvaluation : IPluginHandleEvaluation, IPlugin, System.IDisposable
	{
		bool NumericEvaluation( Term value, TNumber[] args, ref TNumber result );
	}

}
