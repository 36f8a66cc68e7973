/*
 * Delegate signatures for editing a variable: starting may fail with a message, an edit returns
 * success, and ending reports whether anything changed.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    public delegate bool EditVariableEventDelegate(object sender, string variableName, string newValue, bool setModified);

    public delegate void EndVariableEditEventDelegate(object sender, bool variableChanged);

    public delegate void StartVariableEditEventDelegate(object sender, ref bool success, ref string message);
}
