using System;
using System.Windows.Forms;

namespace SMathStudio
{
	/// <summary>
	/// Summary description of Program.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Entry point; command-line arguments are passed on to the main form unchanged.
		/// </summary>
		[MTAThread]
		static void Main(string[]args)
		{
			Application.Run(new SyroDor.Form1(args));
		}
	}
}
