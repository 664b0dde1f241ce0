/*
 * Defines the choices for searching, filtering and sorting a print queue and for job status, as
 * enums whose members carry Description attributes with readable labels such as "Date: newest
 * first".
 */
using System.ComponentModel;

namespace BRIRITOR.Eclipse.Shared.Model;

#region Print Queue

public enum ApiPrintQueueFilterSearchBy
{
    [Description("All")]
    All,
    PrinterName,
    [Description("Document Name")]
    DocumentName,
    [Description("Reference")]
    Reference,
    [Description("Created By (Name)")]
    CreatedBy,
}

public enum ApiPrintQueueFilterStatus
{
    [Description("All")]
    All,
    [Description("Processing")]
    Processing,
    [Description("Completed")]
    Completed,
    [Description("Failed")]
    Failed,
}

/// <summary>
/// Names ending in _Desc sort descending and plain names ascending, but Date_Desc is listed first,
/// so the enum's default value, zero, means "newest first".
/// </summary>
public enum ApiPrintQueueFilterSortBy
{
    [Description("Date: newest first")]
    Date_Desc,
    [Description("Date: oldest first")]
    Date,
    [Description("Status: A-Z")]
    Status,
    [Description("Status: Z-A")]
    Status_Desc,
    [Description("Server Name: A-Z")]
    ServerName,
    [Description("Server Name: Z-A")]
    ServerName_Desc,
    [Description("Printer Name: A-Z")]
    PrinterName,
    [Description("Printer Name: Z-A")]
    PrinterName_Desc,
    [Description("Document Name: A-Z")]
    DocumentName,
    [Description("Document Name: Z-A")]
    DocumentName_Desc,
    [Description("Created By: A-Z")]
    CreatedBy,
    [Description("Created By: Z-A")]
    CreatedBy_Desc,
}

#endregion

#region Manage Queue

/// <summary>
/// Unlike the print queue status set, this one has Pending instead of Processing and keeps Error
/// apart from Failed.
/// </summary>
public enum JobStatusEnum
{
    [Description("All")]
    All,
    [Description("Pending")]
    Pending,
    [Description("Completed")]
    Completed,
    [Description("Failed")]
    Failed,
    [Description("Error")]
    Error,
}

#endregion
