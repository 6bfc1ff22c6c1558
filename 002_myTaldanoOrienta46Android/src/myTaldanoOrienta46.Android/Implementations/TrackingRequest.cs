using myTaldanoOrienta.Interfaces;
using System.Threading.Tasks;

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
