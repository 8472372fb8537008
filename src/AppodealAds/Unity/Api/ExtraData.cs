/*
 * Holds one public static key string, for other code to use as a field name.
 */
namespace AppodealAds.Unity.Api
{
    public class ExtraData
    {        
        public static string APPSFLYER_ID = "appsflyer_id";
    }
}
