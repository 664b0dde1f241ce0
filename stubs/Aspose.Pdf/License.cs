// Stand-in for Aspose.Pdf.License: there is no licence here, so SetLicense always refuses.
namespace Aspose.Pdf;

public class License
{
    /// <summary>
    /// Always throws in this stub, unlike Aspose.PDF, which applies a valid licence read from the
    /// stream.
    /// </summary>
    public void SetLicense(Stream licenseStream) =>
        throw new InvalidOperationException("No Aspose.PDF licence is available in this build");
}
