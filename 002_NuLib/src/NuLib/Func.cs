/*
 * Declares two enums, each member pinned to an explicit integer value.
 */
namespace NuLib
{
    public enum EquType { Function = 0, Operand = 1, Operator = 2, Bracket = 3 }
    public enum InfType { _inf = 0, val = 1, inf = 2 }

}
