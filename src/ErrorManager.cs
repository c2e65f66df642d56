/*
 * Reports an error by sending an error-created event with ERROR severity and the given code and
 * message.
 */
namespace DRAVETIA
{
    public static class ErrorManager
    {
        public static void CreateError(int code, string message)
        {
            new Event.Internal.EventErrorCreated().SetCode(code).SetMessage(message).SetSeverity(Event.Internal.EventErrorCreated.Severity.ERROR).Send();
        }
    }
}
