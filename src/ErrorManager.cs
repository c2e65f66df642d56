namespace DRAVETIA
{
    public static class ErrorManager
    {
        public static void CreateError(int code, string message)
        {

        }
    }
}
