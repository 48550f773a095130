/*
 * Defines one shared Function object per built-in function, created by static field initializers
 * when the type is first used. Each constructor registers the object in All under its key and
 * gives it a provisional lowercase name in both styles. LangSelection.LanguageChooser later looks
 * objects up in All by key and overwrites both names. Converting a Function to a string picks the
 * name of the current Style. All is declared above the instance fields, and static initializers
 * run in textual order, so the dictionary exists before the first constructor adds to it.
 */
using System.Collections.Generic;

namespace torronex
{
    /// <summary>
    /// The built-in functions. Each converts to its name in the current style ("e" or "w", see
    /// LangSelection.FunctionsChooser); the names come from the language file. Two spellings of
    /// one function are the same instance.
    /// </summary>
    public class Function
    {
        /// <summary>
        /// Every function by its member name, as the language file names it.
        /// </summary>
        public static readonly Dictionary<string, Function> All = new Dictionary<string, Function>();

        /// <summary>
        /// 0 for the "e" style, 1 for the "w" style.
        /// </summary>
        public static int Style;

        /// <summary>
        /// The name in each style.
        /// </summary>
        public readonly string[] Names;

        /// <summary>
        /// Private, so the only instances are the fields of this class.
        /// </summary>
        private Function(string key)
        {
            // Until a language file sets them, both styles hold the lowercased key; "Arcsin" reads
            // as "arcsin" either way.
            Names = new string[] { key.ToLower(), key.ToLower() };
            // The indexer set replaces the entry for a repeated key instead of throwing; the keys
            // below are all distinct under the dictionary's case-sensitive comparer.
            All[key] = this;
        }

        /// <summary>
        /// Lets a Function stand wherever a string is wanted, as in LangSelection.FunctionNames and
        /// in the "mat(" prefix that TMatrix.ToString builds; a null Function throws here.
        /// </summary>
        public static implicit operator string(Function value)
        {
            // Style is 0 or 1 as LangSelection.FunctionsChooser sets it ("w" gives 1, anything
            // else 0), so it always indexes one of the two names.
            return value.Names[Style];
        }

        /// <summary>
        /// Gives the same text as the string conversion, so formatting and concatenation agree.
        /// </summary>
        public override string ToString()
        {
            return Names[Style];
        }

        /// <summary>
        /// Each key must match the part after "Function." in a language file exactly, case
        /// included; a key missing from All makes the lookup throw.
        /// </summary>
        public static readonly Function Abs = new Function("Abs");
        public static readonly Function Ainterp = new Function("Ainterp");
        public static readonly Function Alg = new Function("Alg");
        public static readonly Function Arccos = new Function("Arccos");
        public static readonly Function Arccosec = new Function("Arccosec");
        public static readonly Function Arcctg = new Function("Arcctg");
        public static readonly Function Arch = new Function("Arch");
        public static readonly Function Arcsec = new Function("Arcsec");
        public static readonly Function Arcsin = new Function("Arcsin");
        public static readonly Function Arctg = new Function("Arctg");
        public static readonly Function Arcth = new Function("Arcth");
        public static readonly Function Arg = new Function("Arg");
        public static readonly Function Arsh = new Function("Arsh");
        public static readonly Function Arth = new Function("Arth");
        public static readonly Function Augment = new Function("Augment");
        /// <summary>
        /// The key is "CSort" with two capitals, and a language file has to spell it that way.
        /// </summary>
        public static readonly Function CSort = new Function("CSort");
        public static readonly Function Ch = new Function("Ch");
        public static readonly Function Cinterp = new Function("Cinterp");
        public static readonly Function Col = new Function("Col");
        public static readonly Function Cols = new Function("Cols");
        public static readonly Function Cos = new Function("Cos");
        public static readonly Function Cosec = new Function("Cosec");
        public static readonly Function CosecH = new Function("CosecH");
        public static readonly Function Ctg = new Function("Ctg");
        public static readonly Function Cth = new Function("Cth");
        public static readonly Function Det = new Function("Det");
        public static readonly Function Diag = new Function("Diag");
        public static readonly Function El = new Function("El");
        public static readonly Function Exp = new Function("Exp");
        public static readonly Function Identity = new Function("Identity");
        public static readonly Function Im = new Function("Im");
        public static readonly Function Invert = new Function("Invert");
        public static readonly Function Length = new Function("Length");
        public static readonly Function Lg = new Function("Lg");
        public static readonly Function Linterp = new Function("Linterp");
        public static readonly Function Ln = new Function("Ln");
        public static readonly Function Log = new Function("Log");
        public static readonly Function Mat = new Function("Mat");
        /// <summary>
        /// Mat and Matrix are two separate functions with two separate name pairs.
        /// </summary>
        public static readonly Function Matrix = new Function("Matrix");
        public static readonly Function Max = new Function("Max");
        public static readonly Function Min = new Function("Min");
        public static readonly Function Minor = new Function("Minor");
        public static readonly Function Mod = new Function("Mod");
        public static readonly Function Norm1 = new Function("Norm1");
        public static readonly Function NormE = new Function("NormE");
        public static readonly Function NormI = new Function("NormI");
        public static readonly Function Nthroot = new Function("Nthroot");
        public static readonly Function Numden = new Function("Numden");
        public static readonly Function Perc = new Function("Perc");
        public static readonly Function Pol2xy = new Function("Pol2xy");
        public static readonly Function Polyroots = new Function("Polyroots");
        public static readonly Function RSort = new Function("RSort");
        public static readonly Function Random = new Function("Random");
        public static readonly Function Rank = new Function("Rank");
        public static readonly Function Re = new Function("Re");
        public static readonly Function Reverse = new Function("Reverse");
        public static readonly Function Round = new Function("Round");
        public static readonly Function Row = new Function("Row");
        public static readonly Function Rows = new Function("Rows");
        public static readonly Function Sec = new Function("Sec");
        public static readonly Function Sech = new Function("Sech");
        public static readonly Function Sh = new Function("Sh");
        public static readonly Function Sign = new Function("Sign");
        public static readonly Function Sin = new Function("Sin");
        public static readonly Function Sort = new Function("Sort");
        public static readonly Function Sqrt = new Function("Sqrt");
        public static readonly Function Stack = new Function("Stack");
        public static readonly Function Submatrix = new Function("Submatrix");
        public static readonly Function Sys = new Function("Sys");
        public static readonly Function Tg = new Function("Tg");
        public static readonly Function Th = new Function("Th");
        public static readonly Function Tr = new Function("Tr");
        public static readonly Function Transpose = new Function("Transpose");
        public static readonly Function Trunc = new Function("Trunc");
        public static readonly Function Vminor = new Function("Vminor");
        /// <summary>
        /// This is the last new instance; the fields below create no objects and add nothing to
        /// All.
        /// </summary>
        public static readonly Function Xy2pol = new Function("Xy2pol");

        // Other spellings of the same functions.
        public static readonly Function Tan = Tg;
        /// <summary>
        /// Each alias refers to the same object, so a name set for Ctg shows through Cotan as well.
        /// All keeps only the original key, so a language file names Ctg, never Cotan.
        /// </summary>
        public static readonly Function Cotan = Ctg;
        public static readonly Function Sinh = Sh;
        public static readonly Function Cosh = Ch;
        public static readonly Function Tanh = Th;
        public static readonly Function Cotanh = Cth;
        public static readonly Function Atan = Arctg;
        public static readonly Function Asin = Arcsin;
        public static readonly Function Acos = Arccos;
        public static readonly Function Acot = Arcctg;
        public static readonly Function Asec = Arcsec;
        public static readonly Function Acsc = Arccosec;
        /// <summary>
        /// Cosech and CosecH differ only in case, and only CosecH is a key in All.
        /// </summary>
        public static readonly Function Cosech = CosecH;
        public static readonly Function Determinant = Det;
        /// <summary>
        /// VMinor and Vminor likewise differ only in case; the key is Vminor.
        /// </summary>
        public static readonly Function VMinor = Vminor;
        public static readonly Function Trans = Transpose;
        public static readonly Function Inverse = Invert;
        /// <summary>
        /// The lowercase matrix refers to Mat, not to the separate Matrix function.
        /// </summary>
        public static readonly Function matrix = Mat;
    }
}
