namespace torronex
{
    /// <summary>
    /// Which kind of answer to produce.
    /// </summary>
    public enum AnswerType
    {
        All, Real, Imaginary, Single, Standart,
        Main = Single
    }

    /// <summary>
    /// Visible brackets are typed by the user. The invisible pair is what ToPostfix substitutes for
    /// the bracket that opens a function's arguments.
    /// </summary>
    public struct Bracket
    {
        #region Constants

        public const string LeftVisible = "(";
        public const string RightVisible = ")";
	
        public const string LeftInvisible = "{";
        public const string RightInvisible = "}";

        #endregion
    }

    /// <summary>
    /// Angle unit for trigonometric arguments.
    /// </summary>
    public enum CornerType
    {
        Rad,
        Deg,
        Degree = Deg
    }

    /// <summary>
    /// Codes for messages shown to the user. NoError is -1, so the implicit values start at 0 and
    /// the trailing notes give each numeric value. Explicit values leave gaps, and implicit members
    /// after one continue from it.
    /// </summary>
    public enum Error
    {
        NoError = -1,
        EmptyElements,                     // 0) Element list is empty.
        EmptyOperators,                    // 1) You forget to specify operator!
        NotDefined,                        // 2) There's element(s), which is not defined!
        SystemsNotSupported,               // 3) More than one scheme's specified!
        ArgumentMustBeScalar,              // 4) Argument must (not) be list of numbers!
        LimitsMustBeInteger,               // 5) Limits must be integer numbers!
        TypeConversionError,               // 6) Type conversion error!
        ArgumentCanNotBeZero,              // 7) Argument can not (not)be zero.
        NoResult,                          // 8) This expression does not represent any value.
        CriticalError,                     // 9) Sorry, critical error occured. Pls CTRL+N and inform author(s). Thx, tnx ;)
        RestorationStarted,                // 10) Program had crashed last time. Restoration started...
        Uncertainty,                       // 11) Uncertainty below 0.01%!
        ArgumentMustBePositiveInteger,     // 12) Argument must be just positive integer number!
        RoundingCoefficientError,          // 13) Rounding coefficient must be the value from 2 to 15!
        VariableOfIntegrationNotSpecified, // 14) You must specify variable of integration!
        LimitsMustBeReal,                  // 15) Limits must be real numbers!
        NoRealRoots,                       // 16) There's no real roots!
        InequalitiesNotSupported,          // 17) Inequalities are not supported!
        CanNotFindFile,                    // 18) Cannot current file!
        CanNotStartsWithNumber,            // 19) Cannot start with number!
        ControlCanNotBeDisplayed,          // 20) Control can not be displayed (not enough memory)
        XMCDFileCanNotBeFullyParsed,       // 21) XMCD file can not be parsed completely.
        RealPartMustBeMoreThanZero,        // 22) Real part must be more that 0.
        XMCDFileCanNotBeFullySaved,        // 23) XMCD file can not be saved completely.
        DimensionsDifferent,               // 24) Dimensions of passed matrix or vectors are different!
        ProcessingInterruptedByUser,       // 25) Processing has been interrupted by user!
        ArgumentMustBeVector,              // 26) Argument must be not only a matrix, but a one-dimensional!
        /// <summary>
        /// From here on the numbers jump. The two members after this one take 43 and 44 implicitly.
        /// </summary>
        FunctionNotDefined = 42,           // Function not defined
        ResultIsAboveMaxAllowedPositiveNumber,   // 43.	Result is above max. allowed positive number!
        ResultIsBelowMinAllowedNegativeNumber,    // 44.	Result is below min. allowed negative number.
        
        
        
        /// <summary>
        /// Set explicitly so it does not follow 44.
        /// </summary>
        CanNotParseString = 46,
        
        
        
        ResultIsAboveMaxAllowedForByte = 49, // 49. Result is above max. allowed value for byte
        
        
        
        
        ResultIsAboveMaxAllowedWhenIncreasing = 52, // 52. Result is above max. allowed when increasing.
        ResultIsBelowMinAllowedWhenDecreasing = 53, // 53. Result is below min. allowed when decreasing.
        IncreaseMaximumNumberLength = 54, // 54. If You consider so You may increase 'IntLength' property
        /// <summary>
        /// Bases outside 2 to 36 raise this.
        /// </summary>
        NumeralSystemBaseError = 56, // 56. Required number base doesn't belong to the range from 2 to 36.
        
        DivisionByZero = 57, // 57. Division by zero.
        LogarithmOfZeroIsNotDefined = 58, // 58. Logarithm of 0 is not defined.
        ArgumentMustBeRealNumber = 59, // 59. Argument most be real number.
        NumberOfRowsOrColumnsDoNotMatch = 60, // 60. Number of rows or columns in matrices don't match.
        MatricesDoNotMatch = 61, // 61. Matrices don't match.
        DivisorMatrixMustBeSquare = 62, // 62. Divisor in Matrix Left Division must be square.
        CrossProductCanNotBeCalculated = 63, // 63. Cross product (vector product) cannot be calculated in space of such dimension.
        CanNotCalculate = 64, // 64. Cannot calculate.
        MatrixMustBeSquare = 65, // 65. Matrix must be square.
        FactorialNotDefined = 66, // 66. Factorial is not defined for negative and non- integer number.
        MatrixNoninvertible = 67, // 67. Matrix is noninvertible.
        ExampleIncorrect = 68, // 68. Example is incorrect. Maybe there are mismatching brackets?
        ArgumentMustBeMatrixOrVector = 69, // 69. Argument must be matrix or vector!
        CanNotSolve = 70, // 70. Cannot solve this example.
        LogarithmCanNotBeZeroBase = 71, // 71. Logarithm can not have base 0.
        LogarithmCanNotBeOneBase = 72, // 72.	Logarithm can not have base 1.
        CanNotParseMatrix = 73, // 73. Cannot parse matrix. Matrix row must consists of elements.
        
        
        CanNotInsert = 75, // 75. Cannot insert.
        CanNotParse = 76, // 76. Cannot parse.
        SelectExpression = 77, // 77. Please select expression to export.
        ExportError = 78, // 78. Error has occured during the export.
        EquationTooLongForVisualisation = 81, // 81. This equation is too long for visualisation
        ResultPlacedToClipboard = 82, // 82. Result has been placed to clipboard
        HighlightVariable = 83, // 83. Please highlight variable
        AssignVariable = 84, // 84. Please type in assigning variable.
        FileNotExists = 85, // 85. File not exists
        /// <summary>
        /// These two members have no note; their values are 86 and 87.
        /// </summary>
        FillInFileName = 86,
        FileAlreadyExistsContinue = 87,
        NoElementByIndex = 88, // 88. No element by such index
        // Names used by the engines. Where the meaning is that of a member above, they are its aliases.
        Zero_div = DivisionByZero,
        FileNotFind = CanNotFindFile,
        NOINVERSE = MatrixNoninvertible,
        UnFactorial = FactorialNotDefined,
        NotVector = ArgumentMustBeVector,
        Ln_input = LogarithmOfZeroIsNotDefined,
        Log_base1 = LogarithmCanNotBeZeroBase,
        Log_base2 = LogarithmCanNotBeOneBase,
        VariableNotDefinedException = NotDefined,
        ROOTS_NOT_FOUND = NoRealRoots,
        ARIOP_COM = 100, // 100. Operands of the operation are not compatible.
        ARIOP_LPA, ARIOP_RAT, FuncRoot, INCORRECT_EQTYPE_INFO, INCORRECT_ITERATION_LIMITS_INFO,
        INCORRECT_LIMITS_INFO, INCORRECT_SOLVE_VARIABLE_INFO, INCORRECT_VARIABLE_INFO, INDEX_OPT,
        IncorrectArg, IncorrectArgType, IncorrectInput, IncorrectSize, IncorrectType, IncorrectValue,
        Inf_with_func, InfinityError, InvalidArgument, MINMIN, NotArray, NotCorrect, NotMatrix,
        Not_a_number, OUT_MATRIX, Oper_Not_Supportedd, OperandNotDefined, OutDiaposonException,
        Pol_with_im, Root_not_exist, Round_code, SolvEqu, Sy3, Unk_Oper_arg_dbl, Unk_Unit_impl_op,
        Unk_Unit_pow, UnknownDataType, WRONG_ON_NUMBER_INTERVAL, Zerowise_negative,
        // The teamwork dialog: a login, password or session ID holding '|' or ','.
        TEAMWORK_LOGIN_SYMBOLS, TEAMWORK_PASSWORD_SYMBOLS, TEAMWORK_SESSION_ID_SYMBOLS
    }

    public enum FractionType
    {
        None, Fraction, Auto, Undefined,
        Mixed = Auto,
        Rational = Fraction
    }
	
    /// <summary>
    /// Special operand strings.
    /// </summary>
    public struct Symbol
    {
	    #region Constants

        /// <summary>
        /// The same "#" that ToPostfix substitutes for an empty expression.
        /// </summary>
        public const string EmptyOperand = "#";
	    public const string Infinity = "∞";

	    #endregion
    }

    /// <summary>
    /// General settings flags.
    /// </summary>
    public enum SysSettings
    {
        None, UnRepeatable,
        Local
    }
}
