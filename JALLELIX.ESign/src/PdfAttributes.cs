/*
 * Exposes two dotted OID strings, Reason and Location, as static read-only fields.
 */
namespace JALLELIX.ESign 
{
  public class PdfAttributes
  {
    public PdfAttributes()
    {
    }

    public static readonly string Reason = "1.3.6.1.4285.5.7.1.1";
    public static readonly string Location = "1.3.6.1.4284.5.7.1.1";
  }
}
