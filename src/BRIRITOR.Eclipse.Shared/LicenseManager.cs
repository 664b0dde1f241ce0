/*
 * Lists the licensable product options as integer-backed enum members, each carrying a
 * System.ComponentModel Description attribute whose text serves as its display name.
 */
using System.ComponentModel;

namespace BRIRITOR.Eclipse.Service
{
    /// <summary>
    /// No member has the value zero, so default(LicenseOptions) and an unset field hold 0, which
    /// matches no named option.
    /// </summary>
    public enum LicenseOptions
    {
        [Description("Service")]
        Service = 1,
        [Description("Parts")]
        Parts = 2,
        [Description("Paperwork")]
        Paperwork = 3,
        [Description("Vehicle Hire")]
        VehicleHire = 4,
        [Description("VACC Paperwork")]
        VACCPaperwork = 5,
        [Description("Jayco Dealer")]
        Jayco = 6,
        [Description("Redbook Data")]
        RedBook = 7,
        [Description("Accounting Only")]
        Accounting = 8,
        [Description("Concept Caravans Dealer")]
        ConceptCaravans = 9,
        [Description("CRM")]
        Crm = 10,
        [Description("Trackstar Pro")]
        TrackstarPro = 11,
        [Description("Stock/Sales & Accounting")]
        EclipseAuraStockSales = 12,
        /// <summary>
        /// The numbering jumps from 12 to 16, so casting 13, 14 or 15 to this enum gives a value
        /// with no name.
        /// </summary>
        [Description("Stock/Sales/Quotes")]
        MobileStockSale = 16,
        /// <summary>
        /// This member shares the text "Service" with Service, and MobileParts shares "Parts" with
        /// Parts, so a description alone cannot identify one member.
        /// </summary>
        [Description("Service")]
        MobileService = 17,
        [Description("Prospecting")]
        MobileProspecting = 18,
        [Description("Reporting")]
        MobileReporting = 19,
        [Description("Parts")]
        MobileParts = 20,
        [Description("Parts Stocktake")]
        MobilePartsStocktake = 21,
        [Description("Stock Stocktake")]
        MobileStockStocktake = 22,
        [Description("Competitions")]
        MobileCompetitions = 23,
        [Description("TestDrive")]
        MobileTestDrive = 24,
        [Description("Licence Scanning")]
        MobileLicenceScan = 25,
        [Description("Stock Appraisals")]
        EOStockAppraisal = 26,
    }
}
