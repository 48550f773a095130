/*
 * Declares the bracket, kind and origin options that classify MItem values.
 */
namespace SyLib {
	public enum MItemBrackets { None, Invisible, Visible }
	public enum MItemType { Undefined, Operand, Operator, Function, Bracket }
	public enum MItemOrigin { Undefined, BuiltIn, UserDefined }

}
