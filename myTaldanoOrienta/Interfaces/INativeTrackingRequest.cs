/*
 * Platform-side request for tracking permission, returning the outcome as a boolean.
 */
using System.Threading.Tasks;

namespace myTaldanoOrienta.Interfaces
{
   public interface INativeTrackingRequest
   {
      Task<bool> RequestTrackingPermissionAsync();
   }
}
