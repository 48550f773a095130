using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace torronex
{
    /// <summary>
    /// The program's settings and the strings of the current language. The language files are
    /// the *.lng files of the "languages" folder beside the program: "Key=value" lines, read as
    /// UTF-8, "\n" in a value standing for a line break.
    /// </summary>
    public static class LangSelection
    {
        public enum OSType { Windows, Unix, Mac }

        /// <summary>
        /// Looks up the current language's name of a function.
        /// </summary>
        public class FunctionNames
        {
            public string this[Function function]
            {
                get { return function; }
            }
        }

        /// <summary>
        /// Looks up the current language's text of an error; its name where the language has none.
        /// </summary>
        public class ErrorTexts
        {
            internal Dictionary<Error, string> texts = new Dictionary<Error, string>();

            public string this[Error code]
            {
                get
                {
                    string text;
                    return texts.TryGetValue(code, out text) ? text : code.ToString();
                }
            }
        }

        public static OSType OS = Environment.OSVersion.Platform == PlatformID.MacOSX ? OSType.Mac
            : Environment.OSVersion.Platform == PlatformID.Unix ? OSType.Unix : OSType.Windows;
        public static string ApplicationPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

        public static char fun = ';';
        public static char sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];

        public static string FTitle = "SyroDor";
        public static string FVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        public static string[] FatalErrors = { "No language file was found in the languages folder." };

        /// <summary>
        /// One row per language file: [i, 0] the 3-letter code, [i, 1] the language's name.
        /// </summary>
        public static string[,] Languages = new string[0, 2];
        public static int lang_ISO = -1;
        public static string CurLang3Letter = "ENG";
        public static string[] LanguageForm = new string[320];
        public static string[] ToolTip = new string[128];
        public static ErrorTexts Errors = new ErrorTexts();
        public static FunctionNames Functions = new FunctionNames();
        public static string[] FunctionName = new string[0];
        public static string[] Descriptions = new string[0];
        public static int[] FunctionVisibility = new int[0];
        public static int Type_ISO;

        public static AnswerType ansType_ISO = AnswerType.Main;
        public static FractionType fraction_ISO = FractionType.None;
        public static SysSettings sysset_ISO = SysSettings.None;
        public static CornerType corner_ISO = CornerType.Rad;
        public static int num_ISO = 4;
        public static int integral_ISO = 100;
        public static int rootA_ISO = -100;
        public static int rootB_ISO = 100;
        public static int fontsize_ISO = 10;
        public static int ScrollBarWidth = 17;
        public static bool smoothGraphics = true;
        public static bool autoReCalc = true;
        // The teamwork dialog's last host (the teamwork stand-in on this machine by default) and login.
        public static string SessionHost = "127.0.0.1";
        public static string SessionLogin = Environment.MachineName;
        public static Color[] clr = { SystemColors.WindowText, SystemColors.HighlightText, SystemColors.Window, SystemColors.Highlight };

        private static string[] files = new string[0];
        // The Functions dialog's rows of the loaded language: the name in each style.
        private static string[,] rowNames = new string[0, 2];

        /// <summary>
        /// Finds the language files and lists their codes and names in Languages.
        /// </summary>
        public static void Loading()
        {
            string folder = ApplicationPath + "languages";
            files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.lng") : new string[0];
            Array.Sort(files);
            Languages = new string[files.Length, 2];
            for (int i = 0; i < files.Length; i++)
            {
                Dictionary<string, string> values = Read(files[i]);
                Languages[i, 0] = values["Code"].ToUpper();
                Languages[i, 1] = values["Name"];
            }
        }

        /// <summary>
        /// Loads the language with this 3-letter code, or English when there is none, and takes
        /// its default function style.
        /// </summary>
        public static void LanguageChooser(string lang)
        {
            if (Languages.GetLength(0) == 0)
                Loading();
            int index = -1;
            for (int i = 0; i < Languages.GetLength(0); i++)
                if (Languages[i, 0] == lang.ToUpper() || (index < 0 && Languages[i, 0] == "ENG"))
                    index = i;
            if (index < 0)
                return;
            Dictionary<string, string> values = Read(files[index]);
            lang_ISO = index;
            CurLang3Letter = Languages[index, 0];
            Errors.texts.Clear();
            int rows = 0;
            while (values.ContainsKey("Row." + rows))
                rows++;
            rowNames = new string[rows, 2];
            Descriptions = new string[rows];
            FunctionVisibility = new int[rows];
            foreach (KeyValuePair<string, string> pair in values)
            {
                int dot = pair.Key.IndexOf('.');
                string part = dot < 0 ? "" : pair.Key.Substring(dot + 1);
                switch (dot < 0 ? pair.Key : pair.Key.Substring(0, dot))
                {
                    case "Form":
                        LanguageForm[Int32.Parse(part)] = pair.Value;
                        break;
                    case "ToolTip":
                        ToolTip[Int32.Parse(part)] = pair.Value;
                        break;
                    case "Error":
                        Errors.texts[(Error)Enum.Parse(typeof(Error), part)] = pair.Value;
                        break;
                    case "Function":
                        Function.All[part].Names[0] = pair.Value.Split('|')[0];
                        Function.All[part].Names[1] = pair.Value.Split('|')[1];
                        break;
                    case "Row":
                        // name in the "e" style | name in the "w" style | category | description
                        string[] row = pair.Value.Split(new char[] { '|' }, 4);
                        int r = Int32.Parse(part);
                        rowNames[r, 0] = row[0];
                        rowNames[r, 1] = row[1];
                        FunctionVisibility[r] = Int32.Parse(row[2]);
                        Descriptions[r] = row[3];
                        break;
                }
            }
            FunctionsChooser(values["Style"]);
        }

        /// <summary>
        /// Switches the function names to the "e" or the "w" style.
        /// </summary>
        public static void FunctionsChooser(string style)
        {
            Type_ISO = Function.Style = style == "w" ? 1 : 0;
            FunctionName = new string[rowNames.GetLength(0)];
            for (int i = 0; i < FunctionName.Length; i++)
                FunctionName[i] = rowNames[i, Type_ISO];
        }

        private static Dictionary<string, string> Read(string file)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(file, System.Text.Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.StartsWith("//"))
                    values[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", Environment.NewLine);
            }
            return values;
        }
    }
}
