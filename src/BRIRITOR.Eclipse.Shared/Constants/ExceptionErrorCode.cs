/*
 * Gives each application error a fixed integer code and attaches two strings to most codes as
 * attributes that reflection can read: a message text through the standard Description attribute
 * and a grouping label through the project's ExceptionCategory attribute. The integer value is
 * what identifies an error. The texts are presentation only, and several members share identical
 * texts, differing only by value or by category. Many messages are composite format strings with
 * numbered placeholders that a caller fills with arguments. The type holds only constant data, so
 * there is no shared state and no required call order.
 */
#region

using System.ComponentModel;
using BRIRITOR.Eclipse.Shared.Attributes;

#endregion

namespace BRIRITOR.Eclipse.Shared.Constants;

/// <summary>
/// Each member sets an explicit integer, and the members are not listed in numeric order: 300 comes
/// before 150, and the 6000 block comes before the 5000 block. A member added without an
/// initializer takes the previous member's value plus one, so one placed after UnauthorizedRequest
/// would get 301. C# also accepts two members with the same value, and converting that value back
/// to a name then cannot tell them apart, so check any new code against the whole list. The
/// underlying type is int, which easily holds the largest value, 99999.
/// </summary>
public enum ExceptionErrorCode
{
    /// <summary>
    /// Codes 1 to 6 and 8 use the category "Validation Error", while 7 uses "Update Error".
    /// Anything that groups errors by category text therefore separates 7 from its neighbours even
    /// though the values are adjacent.
    /// </summary>
    [Description("The record cannot be deleted")]
    [ExceptionCategory("Validation Error")]
    CanNotDeleteRecord = 1,

    [Description("The record cannot be saved")]
    [ExceptionCategory("Validation Error")]
    CanNotSaveRecord = 2,

    [Description("The record cannot be inserted")]
    [ExceptionCategory("Validation Error")]
    CanNotAddRecord = 3,

    [Description("The record is required")]
    [ExceptionCategory("Validation Error")]
    RecordIsRequired = 4,

    [Description("Data type is mismatch")]
    [ExceptionCategory("Validation Error")]
    DataTypeMismatch = 5,

    [Description("Record not found")]
    [ExceptionCategory("Validation Error")]
    RecordNotFound = 6,

    [Description("Record Update Conflict")]
    [ExceptionCategory("Update Error")]
    RecordUpdateConflict = 7,

    /// <summary>
    /// The description and the category are the same text here, so a display that shows both prints
    /// the same words twice.
    /// </summary>
    [Description("Validation Error")]
    [ExceptionCategory("Validation Error")]
    BusinessValidationError = 8,

    /// <summary>
    /// This is a separate code from ApiVersionError (5009) further down: the value, message and
    /// category all differ, so a check for one will not match the other.
    /// </summary>
    [Description("The Api Version is no longer supported. Please contact support.")]
    [ExceptionCategory("Unsupported Api Version")]
    UnsupportedVersion = 9,

    [Description("The Dashboard query failed to run.")]
    [ExceptionCategory("Dashboard Query Error")]
    DashboardQueryExecution = 10,

    [Description("Google Cloud Authorization Failed.")]
    [ExceptionCategory("Google Cloud Auth Errror")]
    GoogleCloudAuthError = 11,

    /// <summary>
    /// Codes 12, 14 and 15 carry identical description and category strings. Only the integer value
    /// tells the general response error apart from the two licence-key cases.
    /// </summary>
    [Description("Failed Proccessing Your Request.")]
    [ExceptionCategory("Web Service Response Error (api.vendorhost.example)")]
    EclipseHttpXMLResponseError = 12,

    [Description("Email Error")] [ExceptionCategory("Email Error")]
    EmailError = 13,

    [Description("Failed Proccessing Your Request.")]
    [ExceptionCategory("Web Service Response Error (api.vendorhost.example)")]
    EclipseHttpXMLResponseErrorFailedGettingLicenceKeyExpired = 14,

    [Description("Failed Proccessing Your Request.")]
    [ExceptionCategory("Web Service Response Error (api.vendorhost.example)")]
    EclipseHttpXMLResponseErrorFailedGettingLicenceKey = 15,

    /// <summary>
    /// From 16 to 19 each member's description and category are the same string.
    /// </summary>
    [Description("Insurer Policy Number Not Exists")]
    [ExceptionCategory("Insurer Policy Number Not Exists")]
    InsurerPolicyNumberNotExists = 16,

    [Description("Rego Plate/Interim Number Not Exists")]
    [ExceptionCategory("Rego Plate/Interim Number Not Exists")]
    RegoPlateInterimNumberNotExists = 17,

    [Description("Eclipse Aura Api Exception")]
    [ExceptionCategory("Eclipse Aura Api Exception")]
    EclipseAuraApiException = 18,

    [Description("Document or email end point is not supported. Use central")]
    [ExceptionCategory("Document or email end point is not supported. Use central")]
    UseCentralDocumentOrEmailFunction = 19,

    #region Accounting Core

    /// <summary>
    /// The accounting block runs from 20 to 86 with no gaps, and every member in it uses the
    /// category "Accounting Error". Here \r\n splits the message: the arguments (7, "Timeout") give
    /// "General Program Failure." on one line and "Error Code: 7 - Timeout" on the next.
    /// </summary>
    [Description("General Program Failure.\r\nError Code: {0} - {1}")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorProgramError = 20,

    [Description("Connection to Database '{0}' Failed")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorDBConnectionFailure = 21,

    [Description("The connection type selected is not supported.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorDBUnsupportedConnType = 22,

    [Description("Formatted Journal '{0}' was not found.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJNotFound = 23,

    [Description("Processing of Formatted Journal '{0}' line {1} failed.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJLineProcessingFailed = 24,

    /// <summary>
    /// Unlike its neighbours, this message has a single placeholder, the line number, and no
    /// journal name. The number and meaning of arguments differ from member to member, so callers
    /// cannot pass one fixed argument shape for every code.
    /// </summary>
    [Description("Formatted Journal line {0} contained supplied with data from multiple sources both with multiple rows.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJMultiData = 25,

    [Description("Formatted Journal '{0}' line {1} requested data from array '{2}' which was not supplied.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJArrayNotFound = 26,

    /// <summary>
    /// Here {2} is the field and {3} the array, whereas 26 uses {2} for the array. Passing the
    /// arguments in the wrong order produces a readable but swapped message rather than an
    /// exception.
    /// </summary>
    [Description("Formatted Journal '{0}' line {1} requested data from field '{2}' in array '{3}' which was not supplied.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJFieldNotFound = 27,

    /// <summary>
    /// This message needs five arguments, 0 to 4, and {4} quotes back the non-numeric data that was
    /// supplied.
    /// </summary>
    [Description("Formatted Journal '{0}' line {1} requested SUM of data from field '{2}' in array '{3}' which was non-numeric. Data Supplied was '{4}'")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJSumNonNumeric = 28,

    [Description("Formatted Journal '{0}' line {1} contained an invalid account reference '{2}'.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJInvalidAccount = 29,

    /// <summary>
    /// This message needs six arguments, 0 to 5, and contains two CRLF breaks, so it prints as
    /// three lines.
    /// </summary>
    [Description("Formatted Journal '{0}' line {1}, field '{2}'\r\nError {3} - '{4}' \r\n was returned when evaluating data '{5}'.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJDataEvalError = 30,

    /// <summary>
    /// The journal variants (31 to 36) reserve {0} and {1} for the journal name and line, so their
    /// account and date slots sit two positions later than in the posting variants. Compare 41,
    /// which passes the account as two parts, {2} and {3}, with the inactive date in {4}.
    /// </summary>
    [Description("Formatted Journal '{0}' line {1}  \r\nAn attempt was made to post {2}  on {3} to account '{4}'. This account became inactive on {5}")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJInactiveAccount = 31,

    [Description("Formatted Journal '{0}' line {1}  \r\nAccount '{2}' requires a client reference which was not supplied.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJClientRefReqd = 32,

    [Description("Formatted Journal '{0}' line {1} \r\nAccount '{2}' requires a reference which was not supplied.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJRefReqd = 33,

    [Description("Formatted Journal '{0}' line {1}  \r\nA reference '{2}' was supplied, but there was no reference type supplied.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJRefTypeReqd = 34,

    [Description("Formatted Journal '{0}' line {1}  \r\nGeneral Structure Error.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJGeneralStructure = 35,

    [Description("Formatted Journal '{0}' line {1}  \r\nA posting date was not supplied.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorFJPostDateReqd = 36,

    /// <summary>
    /// {0} receives the nonzero total. If it is formatted with string.Format and no format
    /// provider, a number is rendered in the current culture's default form.
    /// </summary>
    [Description("The ledger items being posted do not sum to zero (Total = {0}).")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostDoesNotSumToZero = 37,

    /// <summary>
    /// Codes 38, 49 and 50 reject a posting date for different reasons: it falls in a prior period,
    /// in the future, or before the end-of-year rollover. Each code takes the date arguments first
    /// and the account last.
    /// </summary>
    [Description("Can only post into the current period which started on {0}.\r\nA transaction was attempted to be posted on {1} into account '{2}' ")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostCannotPostInPriorPeriod = 38,

    [Description("Invalid account specified - Account Id:'{0}' for item with narrative '{1}'")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostInvalidAccount = 39,

    [Description("No Account Specified for item with narrative '{0}'")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostNoAccountSpecified = 40,

    [Description("An attempt was made to post {0} on {1} to account '{2} {3}'. This account became inactive on {4}.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostInactiveAccount = 41,

    /// <summary>
    /// This message shares the meanings of {0} to {3} with 41. {4} is the first date on which the
    /// account accepts transactions, whereas in 41 it is the date the account became inactive.
    /// </summary>
    [Description("An attempt was made to post {0} on {1} to account '{2} {3}'. This account is not active for transactions before {4}.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostNotYetActiveAccount = 42,

    [Description("Account '{0}' requires a client reference which was not supplied.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostClientRefReqd = 43,

    [Description("Account '{0}' requires a reference which was not supplied.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostRefReqd = 44,

    [Description("A reference '{0}' was supplied, but there was no reference type supplied.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostRefTypeReqd = 45,

    /// <summary>
    /// This message needs three arguments, and {2} holds the list of valid reference types as a
    /// single string.
    /// </summary>
    [Description("A reference type '{0}' was specified for account '{1}', but this type is not valid for this account.\r\nValid references are '{2}'")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostInvalidReftype = 46,

    [Description("No posting date was specified for transaction with narrative '{0}'.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostDateRequired = 47,

    [Description("Posting Date on all transactions must be the same.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostDateMismatch = 48,

    [Description("Cannot Post transaction into the future.\r\nA transaction was attempted to be posted on {0} into account '{1}' ")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostCannotPostInFuture = 49,

    [Description("End of Year processing has been done for this period. Current processing period started on {0}.\r\nA transaction was attempted to be posted on {1} into account '{2}' ")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostCannotPostBeforeEOY = 50,

    /// <summary>
    /// Codes 51, 55 and 56 each report a different invalid combination of the reversal-related
    /// flags on a posted transaction.
    /// </summary>
    [Description("A transaction was attempted to be posted with a ReversalId set, without the Reconciled flag set.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostRevIdWithoutReconciled = 51,

    [Description("An attempt was made to post {0}  on {1} to account '{2}'. This account is a Heading Account and transactions cannot be posted to it.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostHeadingAccount = 52,

    [Description("An error occured processing account percentage splits for account '{0}'.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostSplitAccount = 53,

    [Description("An error occured processing account percentage splits. Possible circular reference.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostSplitAccountProcess = 54,

    [Description("A transaction was attempted to be posted with a ReversalId set in addition to ReversedById set.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostRevIdWithReversedById = 55,

    [Description("An unreconciled transaction was attempted to be posted with Reversal information set.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostUnrecWithRevInfo = 56,

    [Description("Only SELECT queries are permitted via the this interface.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorSQLNonSelectQuery = 57,

    /// <summary>
    /// Codes 58 and 59 have the same text and the same category, so only the value shows whether
    /// the failing query ran synchronously or asynchronously.
    /// </summary>
    [Description("The requested query failed: Query '{0}' \r\nReturned Error {1} - '{2}' ")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorSQLQueryFailed = 58,

    [Description("The requested query failed: Query '{0}' \r\nReturned Error {1} - '{2}' ")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorSQLAsyncQueryFailed = 59,

    [Description("Asynchronus Query failed - Connection Busy")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorSQLAsyncQueryBusy = 60,

    [Description("You tried to save journal '{0}' which already exists.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorSaveJournalExists = 61,

    [Description("You tried to load journal '{0}' which does not exists.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorSaveLoadJournalNotExist = 62,

    [Description("Invalid Client Id Data '{0}'")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorLDGInvalidClientData = 63,

    /// <summary>
    /// Among the reversal codes 64 to 71, only 64, 67 and 71 contain placeholders; the rest are
    /// fixed text.
    /// </summary>
    [Description("The Posting requested to be reversed has already been reversed and cannot be reversed again. Posting Id: {0}")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorRevPostingAlreadyReversed = 64,

    [Description("The reversal of the requested Posting Id cannot be reversed because there is a presented cheque involved in the transaction.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorRevPostingReconciledCheque = 65,

    [Description("The reversal of the requested Posting Id cannot be reversed because there is a reconciled EFT involved in the transaction.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorRevPostingReconciledEft = 66,

    [Description("The system was unable to set the reconciliation status of of Transaction Id: {0} to '{1}'.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorRevPostingFailedToSetRecStatus = 67,

    [Description("Reversal Requested on Specific Date, but no Date Specified.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorRevPostingNoDateSpecified = 68,

    [Description("Reversal Requested on date in prior period.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorRevPostingInPriorPeriod = 69,

    [Description("The Posting requested to be reversed contains a reconciled item.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorRevPostingReconciled = 70,

    [Description("The Posting requested to be reversed is Locked (PostingId = {0}).")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorRevPostingLocked = 71,

    /// <summary>
    /// This message has one placeholder but may need to report many posting ids, so the caller must
    /// join them into a single string before passing it as {0}.
    /// </summary>
    [Description("The EOY Rollover can not be processed at this time as there are Ledger Postings in the system that do not balance to zero. Please contact support to have this problem rectified. The problem posting ids are as follows: {0}")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorEOYLegderBalance = 72,

    [Description("No Statement Number has been specified.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorBankRecNoStmntNum = 73,

    /// <summary>
    /// This message needs two arguments: {0} is the balance that was entered and {1} the balance of
    /// the selected transaction, separated by a line break.
    /// </summary>
    [Description("The Balance to which you attempted to reconcile {0}\r\ndoes not match the balance of the selected transaction which is {1}.Please retry the reconciliation from the start.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorBankRecBalanceMismatch = 74,

    [Description("Cannot unreconcile this reconciliation as the reconciliation has not been completed.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorBankRecUnRecNotReqd = 75,

    [Description("Cannot unreconcile this reconciliation as it is not the most recent reconciliation for this account.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorBankRecUnRecNotLastRec = 76,

    /// <summary>
    /// Codes 77 and 81 share the same message and category, so only the value distinguishes a bank
    /// reconciliation from a GST one. The same split by value applies to 76 and 82 for
    /// reconciliations that are not the most recent.
    /// </summary>
    [Description("Cannot unreconcile this reconciliation as it is already unreconciled.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorBankRecUnRecAlreadyUnRec = 77,

    [Description("Cannot unreconcile this reconciliation as it was created with a earlier version of the software.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorBankRecUnRecConv = 78,

    [Description("Cannot Delete this batch as it contains reconciled transactions.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorEFTBatchDeleteRecTrxnFound = 79,

    [Description("Manual EFT Has BatchId.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorEFTBatchManualTrxnHasBatchId = 80,

    [Description("Cannot unreconcile this reconciliation as it is already unreconciled.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorGSTRecUnRecAlreadyUnRec = 81,

    [Description("You can only unreconcile the most recent reconciliation.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorGSTRecUnRecNotLastRec = 82,

    [Description("The Payment Authorisation cannot be deleted as it has already been paid.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorAuthPmtDeleteAlreadyPaid = 83,

    /// <summary>
    /// This message needs four arguments. The account is described by {0} to {2}, and {3} is
    /// appended after a line break.
    /// </summary>
    [Description("You have insufficient access to Post into this Account '{0} - ({1}) {2}', this account is a restricted account.\r\n{3}")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorStaffAccessDenied = 84,

    /// <summary>
    /// This message needs seven arguments, 0 to 6. "[BRANCHID_" is literal text around {4} and {6},
    /// so ("Main", 2) in {3} and {4} renders as "(Main - [BRANCHID_2])".
    /// </summary>
    [Description("You are attempting to post into Account '{0} - ({1}) {2}' with Branch ({3} - [BRANCHID_{4}]), This account is restricted to only post into Branch ({5} - [BRANCHID_{6}]). Please check the Branch details and try again.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostBranchIncorrect = 85,

    /// <summary>
    /// {0} is the posting id that already exists.
    /// </summary>
    [Description("A transaction was attempted to be posted with a PostingId that already exists. PostingId {0}. Please contact support.")]
    [ExceptionCategory("Accounting Error")]
    AccountingErrorPostingIdAlreadyExists = 86,

    #endregion Accounting Core

    /// <summary>
    /// The values jump from 86 to 90 here, leaving 87 to 89 unused. A member added without an
    /// initializer right after 86 would take 87.
    /// </summary>
    [Description("Error Updating Sale Workflow")]
    [ExceptionCategory("Sale Workflow Error")]
    SaleWorkflowError = 90,

    [Description("Error Posting Sale")] [ExceptionCategory("Sale Posting Error")]
    SalePostingError = 91,

    [Description("There are no items to rollback")]
    [ExceptionCategory("Payroll Rollback Error")]
    PayrollNoItemsToRollBack = 92,

    /// <summary>
    /// Codes 93 and 94 have identical text and category, so only the value shows whether the FROM
    /// side or the TO side had the unknown format. In both, {0} names the kind of item.
    /// </summary>
    [Description("Unknown {0} format")]
    [ExceptionCategory("Plate Save Error")]
    StationeryControlCentreUnknownFormatFrom = 93,

    [Description("Unknown {0} format")]
    [ExceptionCategory("Plate Save Error")]
    StationeryControlCentreUnknownFormatTo = 94,

    [Description("FROM {0} and TO {1} must use the same format")]
    [ExceptionCategory("Plate Save Error")]
    StationeryControlCentreFromAndToMustTheSame = 95,

    [Description("The {0} parts must be the same.")]
    [ExceptionCategory("Plate Save Error")]
    StationeryControlCentreTextMustTheSame = 96,

    [Description("Invalid Input")] [ExceptionCategory("Plate Save Error")]
    StationeryControlCentreNumInvalid = 97,

    [Description("The 'FROM' Plate must precede the 'TO' Plate.")]
    [ExceptionCategory("Plate Save Error")]
    StationeryControlCentreFromPlateLargerThanToPlate = 98,

    /// <summary>
    /// The limit of 500 appears only in the message text; the enum exposes no such value. Code 151
    /// below states a limit of 100 as fixed text with no placeholder.
    /// </summary>
    [Description("You cannot add more than 500 {0} at a time.")]
    [ExceptionCategory("Plate Save Error")]
    StationeryControlCentreAddMoreThan500 = 99,

    [Description("SSL is required to make request")]
    [ExceptionCategory("Secured Connection")]
    SSLRequired = 101,

    /// <summary>
    /// Codes 103 and 104 share the description "Authentication Failed" and differ only in category
    /// and value. Code that must tell an expired session from a bad token should test the value,
    /// not the message.
    /// </summary>
    [Description("Authentication Failed")]
    [ExceptionCategory("Access Token Expired Or Invalid")]
    AuthenticationFailed = 103,

    [Description("Authentication Failed")]
    [ExceptionCategory("Session Expired")]
    SessionExpired = 104,

    [Description("Refresh Token Expired or Invalid")]
    [ExceptionCategory("Refresh Token Expired or Invalid")]
    AuthInvalidRefreshToken = 105,

    [Description("Unauthorized Request")]
    [ExceptionCategory("Unauthorized Request")]
    UnauthorizedRequest = 300,

    /// <summary>
    /// The 150 block resumes after 300 and is tied to the other stationery codes only by its
    /// category. The "s" follows {0} directly, so the argument should be a singular noun: "Plate"
    /// renders as "Plates".
    /// </summary>
    [Description("One or more {0}s are already exists")]
    [ExceptionCategory("Plate Save Error")]
    StationeryControlCentreDataIsExists = 150,

    [Description("You cannot add more than 100 Interim Label's at a time.")]
    [ExceptionCategory("Plate Save Error")]
    StationeryControlCentreAddMoreThan100 = 151,

    /// <summary>
    /// Its category repeats the description, unlike the neighbouring stationery codes, which use
    /// "Plate Save Error".
    /// </summary>
    [Description("Please select Display Choice")]
    [ExceptionCategory("Please select Display Choice")]
    StationeryControlCentreSelectDisplayChoice = 152,

    /// <summary>
    /// This message needs two arguments: ("Plate", "ABC123") renders as "The Plate ABC123 already
    /// exists".
    /// </summary>
    [Description("The {0} {1} already exists")]
    [ExceptionCategory("Plate Save Error")]
    StationeryControlCentreRecordAlreadyExists = 153,

    [Description("Please input {0}")]
    [ExceptionCategory("Plate Save Error")]
    StationeryControlCentrePleaseInputData = 154,

    /// <summary>
    /// Codes 6000 to 6009 use the category "Security Exception", except 6008, which uses "Database
    /// Schema Exception".
    /// </summary>
    [Description("Feature is restricted")]
    [ExceptionCategory("Security Exception")]
    FeatureRestricted = 6000,

    [Description("Feature is not implemented")]
    [ExceptionCategory("Security Exception")]
    FeatureNotImplemented = 6001,

    [Description("Feature is disable because the license has been expired")]
    [ExceptionCategory("Security Exception")]
    FeatureDisableLicenseExpired = 6002,

    [Description("Feature is disable because the module has not been bought")]
    [ExceptionCategory("Security Exception")]
    FeatureDisableModuleNotBought = 6003,

    [Description("Feature is disable because the trial period for this module has been expired. Contact BRIRITOR")]
    [ExceptionCategory("Security Exception")]
    FeatureDisableModuleExpired = 6004,

    [Description("A security update is required. Contact BRIRITOR")]
    [ExceptionCategory("Security Exception")]
    SecurityUpdateRequired = 6005,

    [Description("A security task is missing. Contact BRIRITOR")]
    [ExceptionCategory("Security Exception")]
    SecurityTaskMissing = 6006,

    [Description("A security role is missing. Contact BRIRITOR")]
    [ExceptionCategory("Security Exception")]
    SecurityRoleMissing = 6007,

    [Description("A database update is required. Contact BRIRITOR")]
    [ExceptionCategory("Database Schema Exception")]
    DatabaseUpdateRequired = 6008,

    [Description("Application Access Restricted. Contact Administrator")]
    [ExceptionCategory("Security Exception")]
    SecurityApplicationAccessRestricted = 6009,

    /// <summary>
    /// Codes 5000 to 5015 each have their own category string, and several of those categories are
    /// shared only within the print-server group, 5005 to 5007.
    /// </summary>
    [Description("Internal Server Error")]
    [ExceptionCategory("Server Error")]
    ServerError = 5000,

    [Description("Model State Validation Error")]
    [ExceptionCategory("Model Error")]
    ModelStateValidationError = 5001,

    [Description("Create Cache Error")]
    [ExceptionCategory("Create Cache Error")]
    CreateCacheError = 5002,

    [Description("Get Cache Error")]
    [ExceptionCategory("Get Cache Error")]
    GetCacheError = 5003,

    [Description("Missing License. Contact BRIRITOR")]
    [ExceptionCategory("License Error")]
    LicenseMissing = 5004,

    [Description("Print Server Error. Contact BRIRITOR")]
    [ExceptionCategory("Print Server Error")]
    PrintServerError = 5005,

    [Description("Invalid URL in Print Server Setup. Contact BRIRITOR")]
    [ExceptionCategory("Print Server Error")]
    PrintServerErrorInvalidUrl = 5006,

    [Description("No Print Server Setup. Contact BRIRITOR")]
    [ExceptionCategory("Print Server Error")]
    PrintServerErrorNoSetup = 5007,

    [Description("Eclipse ComAdaptor Error. Contact BRIRITOR")]
    [ExceptionCategory("Eclipse ComAdaptor Error")]
    EclipseComError = 5008,

    [Description("Eclipse Api Version Error. Contact BRIRITOR")]
    [ExceptionCategory("Eclipse Server Version Error")]
    ApiVersionError = 5009,

    /// <summary>
    /// Code 5010 and code 5015 both concern the client app version. The texts call the first an
    /// error and the second a warning, so they are told apart by value.
    /// </summary>
    [Description("Eclipse App Version Error")]
    [ExceptionCategory("Eclipse App Version Error")]
    ClientAppUpdateMandatory = 5010,

    [Description("Eclipse File Not Existed Error")]
    [ExceptionCategory("Eclipse File Not Existed Error")]
    FileNotExistedError = 5011,

    /// <summary>
    /// The text of this code reports an option that was added automatically rather than a failure.
    /// </summary>
    [Description("Missing System Option Auto Added")]
    [ExceptionCategory("Missing System Option Auto Added")]
    MissingSystemOptionAutoAdded = 5012,

    [Description("Eclipse DB Not Found")]
    [ExceptionCategory("Eclipse DB Not Found")]
    EclipseDBNotFound = 5013,

    [Description("Company Details Not Correct")]
    [ExceptionCategory("Eclipse Company Not Found")]
    EclipseCompanyNotFound = 5014,

    [Description("Eclipse App Version Update Warning")]
    [ExceptionCategory("Eclipse App Version Update Warning")]
    ClientAppUpdateAvailable = 5015,

    /// <summary>
    /// The category "Message" and the wording report a created invoice rather than a failure. {0}
    /// fills the client id slot.
    /// </summary>
    [Description("An Invoice for the Consignment Fees has been created for Client Id: {0} - {1}")]
    [ExceptionCategory("Message")]
    ConsignmentFeesInvoiceIssued = 7000,

    /// <summary>
    /// Codes 10000 to 10003 share the category text "Docusign Api Error", except 10000, and 10001
    /// and 10002 also share the same description.
    /// </summary>
    [Description("Conseent Required For this DocuSign Account")]
    [ExceptionCategory("Docusign Consent Required")]
    DocuSignConsentRequired = 10000,

    [Description("Docusign Api Error")]
    [ExceptionCategory("Docusign Api Error")]
    DocuSignApiError = 10001,

    [Description("Docusign Api Error")]
    [ExceptionCategory("Docusign Api Error")]
    DocuSignApiInvalidRequest = 10002,

    /// <summary>
    /// This member carries only an ExceptionCategory attribute and no Description attribute.
    /// </summary>
    [ExceptionCategory("Docusign Api Error")]
    DocuSignApiInvalidGrant = 10003,

    /// <summary>
    /// Codes 10010 and 10011 share the category "3rd API issue" and are told apart by value and
    /// description.
    /// </summary>
    [Description("CRM api: Cannot reach CRM api")]
    [ExceptionCategory("3rd API issue")]
    CRMAPINetworkIssue = 10010,

    [Description("CRM api: Wrong credentials")]
    [ExceptionCategory("3rd API issue")]
    CRMAPIAuthenticationIssue = 10011,

    /// <summary>
    /// This code and RecordUpdateConflict (7) both describe a concurrent update, but their values
    /// and categories differ, so a check for one does not catch the other.
    /// </summary>
    [Description("The record already updated by other user")]
    [ExceptionCategory("Record already updated by other user")]
    RecordAlreadyUpdatedByOtherUser = 11000,

    /// <summary>
    /// This is the largest value in the enum. A member added after it without an initializer would
    /// take 100000.
    /// </summary>
    [Description("Unspecified error")]
    [ExceptionCategory("Unspecified Error")]
    Unspecified = 99999,
}
