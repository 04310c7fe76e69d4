// Stand-in for the Google Play services result status: nothing of it is used.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
