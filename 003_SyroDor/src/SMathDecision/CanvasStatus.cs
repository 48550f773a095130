namespace SMathDecision
{
    /// <summary>
    /// What is selected on the sheet: nothing (a region may have the cursor), whole regions, or a
    /// rectangle still being dragged.
    /// </summary>
    public enum CanvasSelectionStatus { None, Page, Block }

    /// <summary>
    /// What the sheet is busy with.
    /// </summary>
    public enum CanvasEditStatus { Normal, Evaluation, LoadSave }

    /// <summary>
    /// How many regions hold a selection: with whole regions selected, how many are; otherwise
    /// OnlyOne when the region with the cursor has selected text.
    /// </summary>
    public enum CtrlInSelection { None, OnlyOne, MultiSelected }

    /// <summary>
    /// Whether there is something to paste.
    /// </summary>
    public enum ClipboardStatus { Cleared, Full }

    /// <summary>
    /// What undo and redo can do: Both, Empty (neither), No_Redo (only redo is left), No_Undo
    /// (only undo is left).
    /// </summary>
    public enum UnReDoStatus { Both, Empty, No_Redo, No_Undo }

    /// <summary>
    /// The kind of the region that has the cursor; None when no region has it.
    /// </summary>
    public enum ControlType { None, Math }

    /// <summary>
    /// The answers of the sheet: not evaluated since the last change, being evaluated, evaluated,
    /// or the last evaluation was interrupted.
    /// </summary>
    public enum CtrlsEvalutionState { NotEvaluated, Evaluating, Evaluated, Interrupted }

    public delegate void OnPageStatusChanged(CanvasControl sender, CanvasStatus status);

    /// <summary>
    /// The state of a sheet that the window's buttons follow, sent after every change.
    /// </summary>
    public class CanvasStatus
    {
        public CanvasSelectionStatus pageSelection;
        public CanvasEditStatus pageStatus;
        public CtrlInSelection inCtrlSelection;
        public ClipboardStatus clipboardStatus;
        public UnReDoStatus unReDoStatus;
        public bool edited;
        public ControlType controlType;
        public CtrlsEvalutionState ctrlsEvaluationState;
    }

    /// <summary>
    /// A sheet's description in one language.
    /// </summary>
    public class CanvasInfo
    {
        public string Title;
        public string Description;
        public string Author;
        public string Company;
        public string Keywords;

        public CanvasInfo(string title, string description, string author, string company, string keywords)
        {
            Title = title;
            Description = description;
            Author = author;
            Company = company;
            Keywords = keywords;
        }

        public CanvasInfo(CanvasInfo value)
            : this(value.Title, value.Description, value.Author, value.Company, value.Keywords)
        {
        }
    }
}
