// Stand-in for the namespace Aspose.Pdf.Devices, which PrintService imports and uses nothing of.
namespace Aspose.Pdf.Devices;

public static class DevicesNamespace
{
}
