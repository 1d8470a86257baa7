/*
 * Checks a document can answer about its kind and validity.
 */
namespace Acme.DataModel.Model
{
    public interface IAcmeDocument
    {
        bool IsMiscItem();

        bool IsCmsisFileExtension();

        bool IsValidCmsisFile();
    }
}
