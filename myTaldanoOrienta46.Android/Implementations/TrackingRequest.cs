/*
 * Android implementation of the tracking permission request, registered with the dependency
 * service; it always grants without prompting.
 */
using myTaldanoOrienta.Interfaces;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(myTaldanoOrienta.Droid.Implementations.TrackingRequest))]

namespace myTaldanoOrienta.Droid.Implementations
{
    public class TrackingRequest : INativeTrackingRequest
    {
        public async Task<bool> RequestTrackingPermissionAsync()
        {
            return true;
        }
    }
}
