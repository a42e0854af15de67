/*
 * Numbers each log severity explicitly; the values follow alphabetical order, not severity.
 */
namespace PMBB30ToolBox.logging
{
    public enum LogLevelL4N : int
    {
        DEBUG = 1,
        ERROR = 2,
        FATAL = 3,
        INFO = 4,
        WARN = 5
    }


}
