/*
 * Contract for a type that produces an adapted object of type T.
 */
namespace myTaldanoOrienta.Interfaces
{
   public interface IAdapter<T>
   {
      T GetAdaptedObject();
   }
}
