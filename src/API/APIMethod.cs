namespace DRAVETIA.API
{
    public enum APIMethod
    {
        GET,
        POST
    }
}
