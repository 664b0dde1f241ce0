/*
 * Names each audited action and labels it with a System.ComponentModel Description string. No
 * member has an explicit value, so values follow declaration order from Login at 0 to
 * ESignDocumentDeleted at 232, and inserting, removing or moving a member shifts the number of
 * every member after it. Labels are not unique: some members share identical text and others
 * differ only in letter case, so a label alone may not identify a member. Enum.ToString and
 * Enum.Parse work on member names, not on the Description text.
 */
using System;

namespace BRIRITOR.Eclipse.Model.Security
{
    public enum AuditActionName
    {

        // Eclipse
        [System.ComponentModel.Description("System Login")] Login,
        /// <summary>
        /// Value 1, next to Login at 0. The members are not bit flags, so AuthCodeExchange | Logout
        /// gives 3, which is AddSystemCounter.
        /// </summary>
        [System.ComponentModel.Description("Auth Code Exchanged for Token")] AuthCodeExchange,
        [System.ComponentModel.Description("System Logout")] Logout,

        /// <summary>
        /// Value 3. Blank lines and comments between members do not affect numbering; only
        /// declaration order does.
        /// </summary>
        [System.ComponentModel.Description("Next System Counter")] AddSystemCounter,

        [System.ComponentModel.Description("Add Missing System Option")] AddMissingSystemOption,

        [System.ComponentModel.Description("MFA device(s) removed")] RemovedMfaDevices,

        //Tenant-Identity
        [System.ComponentModel.Description("Identity Tenant Add/Update")] IdentityTenantAddUpdate,
        /// <summary>
        /// Value 7, after IdentityTenantAddUpdate at 6; AccountAddUpdate follows at 8 and
        /// ReceiptPayment at 9.
        /// </summary>
        [System.ComponentModel.Description("Add User Identity")] IdentityUserAdd,

        //Eclipse Actions
        //Account
        [System.ComponentModel.Description("ACCOUNT UPDATE/SAVE")]AccountAddUpdate,
      
        //New Additional
        [System.ComponentModel.Description("Receipt Payment")] ReceiptPayment,
        //Client
        [System.ComponentModel.Description("Add Client")] ClientAdd,
        /// <summary>
        /// Value 11; ClientAdd above it is 10.
        /// </summary>
        [System.ComponentModel.Description("Update Client")] ClientUpdate,
        [System.ComponentModel.Description("Add Client Image")] ClientAddImage,
        [System.ComponentModel.Description("Delete Client Image")] ClientDeleteImage,
        /// <summary>
        /// Value 14, closing the client image trio that starts at ClientAddImage, 12.
        /// </summary>
        [System.ComponentModel.Description("Update Client Image")] ClientUpdateImage,
        //Client Communication
        [System.ComponentModel.Description("Add Client Communication")] ClientContactRegisterAdd,
        /// <summary>
        /// Value 16. These members are named ContactRegister while their labels say Communication,
        /// so a search by name and a search by label need different text.
        /// </summary>
        [System.ComponentModel.Description("Update Client Communication")] ClientContactRegisterUpdate,

        // Client Licence
        [System.ComponentModel.Description("Add licence image")] LicenceImageAdd,
        /// <summary>
        /// Value 18, with LicenceImageAdd at 17; Enum.Parse must match the Licence spelling
        /// exactly.
        /// </summary>
        [System.ComponentModel.Description("Update licence image")] LicenceImageUpdate,

        //Client Bank
        [System.ComponentModel.Description("Bank Name Changed")] BankNameChanged,
        /// <summary>
        /// Value 20. The bank-detail changes run 19 to 23, one member for each changed field.
        /// </summary>
        [System.ComponentModel.Description("Branch Name Changed")] BranchNameChanged,
        [System.ComponentModel.Description("Bank BSB Changed")] BankBSBChanged,
        [System.ComponentModel.Description("Bank Acc# Changed")] BankAccChanged,
        [System.ComponentModel.Description("Bank Acct Name Changed")] BankAcctNameChanged,

        //Client Credit Card
        [System.ComponentModel.Description("Credit Card# Changed")] CreditCardChanged,
        /// <summary>
        /// Value 25. The credit-card changes run 24 to 27, again one member for each field.
        /// </summary>
        [System.ComponentModel.Description("Credit Card Name Changed")] CreditCardNameChanged,
        [System.ComponentModel.Description("Credit Card Type Changed")] CreditCardTypeChanged,
        [System.ComponentModel.Description("Credit Card Expiry Changed")] CreditCardExpiryChanged,

        /// <summary>
        /// Value 28, with DeleteClient next at 29, so deleting a client status and deleting a
        /// client are separate actions.
        /// </summary>
        [System.ComponentModel.Description("Delete Client Status")]DeleteClientStatus,
        [System.ComponentModel.Description("Delete Client")] DeleteClient,

        //Stock
        [System.ComponentModel.Description("Add Stock")] StockAdd,
        /// <summary>
        /// Value 31; the stock group starts with StockAdd at 30.
        /// </summary>
        [System.ComponentModel.Description("Update Stock")] StockUpdate,
        [System.ComponentModel.Description("Update Encumbered Stock")] StockEncumberedUpdate,
        [System.ComponentModel.Description("Delete Stock")] StockDelete,
        /// <summary>
        /// Value 34, labelled "Bounce Stock". BounceStock at 96 carries "BOUNCE STOCK", so the two
        /// labels match only in a case-insensitive comparison.
        /// </summary>
        [System.ComponentModel.Description("Bounce Stock")] StockBounce,

        //Stock Quote
        [System.ComponentModel.Description("Add Quote Stock")] QuoteStockAdd,
        /// <summary>
        /// Value 36, with QuoteStockUpdate at 37; the quote-stock group starts with QuoteStockAdd
        /// at 35.
        /// </summary>
        [System.ComponentModel.Description("Update Quote Stock")] QuoteStockDelete,
        [System.ComponentModel.Description("Delete Quote Stock")] QuoteStockUpdate,

        // Stock Image
        [System.ComponentModel.Description("Delete Stock Image")] StockImageDelete,
        [System.ComponentModel.Description("Add Stock Image")] StockImageAdd,
        /// <summary>
        /// Value 40, the last of the three stock-image members that start with StockImageDelete at
        /// 38.
        /// </summary>
        [System.ComponentModel.Description("Assign Stock Number")] AssignStockNumber,

        // Vehicle Damage
        [System.ComponentModel.Description("Vehicle Damage Created")] StockDamageAdd,
        // Vehicle Note
        [System.ComponentModel.Description("Vehicle Note Created")] StockNoteAdd,
        // Vehicle Damage
        [System.ComponentModel.Description("Vehicle Damage Updated")] StockDamageUpdate,
        // Vehicle Note
        [System.ComponentModel.Description("Vehicle Note Updated")] StockNoteUpdate,
        // Stock Alteration
        [System.ComponentModel.Description("Save Stock Alteration")] StockAlterationSave,

        // Prospect
        [System.ComponentModel.Description("Add Prospect")] ProspectAdd,
        /// <summary>
        /// Value 47. The damage and note members above run 41 to 44, with StockAlterationSave at 45
        /// and ProspectAdd at 46.
        /// </summary>
        [System.ComponentModel.Description("Update Prospect")] ProspectUpdate,
        [System.ComponentModel.Description("Delete Prospect")] ProspectDelete,

        // Prospect Vehicle
        [System.ComponentModel.Description("Delete Prospect Vehicle")] ProspectVehicleDelete,
        /// <summary>
        /// Value 50. In the prospect-vehicle, trade-in and tow groups, Delete is declared first, so
        /// Delete, Update and Add take rising values, here 49, 50 and 51.
        /// </summary>
        [System.ComponentModel.Description("Update Prospect Vehicle")] ProspectVehicleUpdate,
        [System.ComponentModel.Description("Add Prospect Vehicle")] ProspectVehicleAdd,
        // Prospect TradeIn
        [System.ComponentModel.Description("Delete Prospect Trade In")] ProspectTradeInDelete,
        /// <summary>
        /// Value 53, with ProspectTradeInDelete at 52 and ProspectTradeInAdd at 54.
        /// </summary>
        [System.ComponentModel.Description("Update Prospect Trade In")] ProspectTradeInUpdate,
        [System.ComponentModel.Description("Add Prospect Trade In")] ProspectTradeInAdd,
        // Prospect Tow
        [System.ComponentModel.Description("Delete Prospect Tow")] ProspectTowDelete,
        /// <summary>
        /// Value 56; ProspectTowAdd at 57 ends the prospect members.
        /// </summary>
        [System.ComponentModel.Description("Update Prospect Tow")] ProspectTowUpdate,
        [System.ComponentModel.Description("Add Prospect Tow")] ProspectTowAdd,

        //Service
         //Service Vehicle
        [System.ComponentModel.Description("Remove Service Vehicle Stock No")] RemoveServiceVehicleStock,
        /// <summary>
        /// Value 59. Its label is identical to that of ServiceDisposalUpdate at 70, and
        /// ServiceVehicleInactiveUpdated at 60 likewise shares its label with ServiceInactiveUpdate
        /// at 71.
        /// </summary>
        [System.ComponentModel.Description("Service Vehicle Disposal Updated")] ServiceVehicleDisposalUpdated,
        [System.ComponentModel.Description("Service Vehicle Inactive Updated")] ServiceVehicleInactiveUpdated,
        //Service Repair Order
        [System.ComponentModel.Description("Add Service RO")] ServiceRoAdd,
        /// <summary>
        /// Value 62, with ServiceRoAdd at 61 and the signature members at 63 and 64.
        /// </summary>
        [System.ComponentModel.Description("Update Service RO")] ServiceRoUpdate,
        //Service Signature
        [System.ComponentModel.Description("Add Service Signature")] ServiceSignatureAdd,
        [System.ComponentModel.Description("Update Service Signature")] ServiceSignatureUpdate,
        //Service Ro Stock

        [System.ComponentModel.Description("Add Service Stock")] ServiceStockAdd,
        /// <summary>
        /// Value 66, with ServiceStockUpdate at 67; ServiceStockAdd above starts the group at 65.
        /// </summary>
        [System.ComponentModel.Description("Update Service Stock")] ServiceStockDelete,
        [System.ComponentModel.Description("Delete Service Stock")] ServiceStockUpdate,
        // Service Ro Staff Log
        [System.ComponentModel.Description("Add Service Staff Log")] ServiceStaffLogAdd,
        [System.ComponentModel.Description("Update Service Staff Log")] ServiceStaffLogUpdate,
        // Service Vehicle
        [System.ComponentModel.Description("Service Vehicle Disposal Updated")]  ServiceDisposalUpdate,
        /// <summary>
        /// Value 71; ServiceDisposalUpdate above it is 70 and ServiceStockMerge follows at 72.
        /// </summary>
        [System.ComponentModel.Description("Service Vehicle Inactive Updated")] ServiceInactiveUpdate,
        [System.ComponentModel.Description("Service Vehicle Merge")] ServiceStockMerge,
        //Service Hire
        [System.ComponentModel.Description("Add Service Hire")] ServiceAddHire,
        [System.ComponentModel.Description("Update Service Hire")] ServiceUpdateHire,
        /// <summary>
        /// Value 75. Posting a hire and posting its return are separate members, 75 and 76.
        /// </summary>
        [System.ComponentModel.Description("Post Service Hire")] ServiceHirePost,
        [System.ComponentModel.Description("Post Service Hire Return")] ServiceHirePostReturn,

        //Service Repair Order
        [System.ComponentModel.Description("Service RO Locked")] ServiceRoUserLockRo,
        /// <summary>
        /// Value 78. Locking at 77, unlocking here and the override at 79 are three separate
        /// members.
        /// </summary>
        [System.ComponentModel.Description("Service RO Unlocked")] ServiceRoUserUnlockRo,
        [System.ComponentModel.Description("Service RO Lock Override")] ServiceRoUserOverrideLockRo,
        //Service Repair Ororder
        [System.ComponentModel.Description("Service RO Photos Add")] ServiceRoPhotosAdded,
        /// <summary>
        /// Value 81, with ServiceRoPhotosAdded at 80; ServiceRoJobNotesUpdated at 82 closes the
        /// service members.
        /// </summary>
        [System.ComponentModel.Description("Service RO Photos Delete")] ServiceRoPhotosDeleted,
        //Service Repair Ororder
        [System.ComponentModel.Description("Service RO Job Notes Updated")] ServiceRoJobNotesUpdated,


        //Sales
        [System.ComponentModel.Description("Add Stock Sale")] StockSaleAdd,
        /// <summary>
        /// Value 84. The sales group opens with StockSaleAdd at 83, and the stocktake and yard-log
        /// entries take 86 and 87.
        /// </summary>
        [System.ComponentModel.Description("Update Stock Sale")] StockSaleUpdate,
        [System.ComponentModel.Description("Delete Stock Sale")] StockSaleDelete,
        //Stocktake
        [System.ComponentModel.Description("Update Stocktake Stock")] StockStocktakeStockUpdate,
        //Stock
        [System.ComponentModel.Description("Add Stock Yard Log")] StockYardLogAdd,

        /// <summary>
        /// Value 88. Approve, unapprove, post and unpost run 88 to 91 in that order.
        /// </summary>
        [System.ComponentModel.Description("Approve Sale")] ApproveSale,
        [System.ComponentModel.Description("UnApprove Sale")] UnApproveSale,
        [System.ComponentModel.Description("Post Sale")] PostSale,
        [System.ComponentModel.Description("UnPost Sale")] UnPostSale,
        [System.ComponentModel.Description("UnSell Stock")] UnSellStock,
        /// <summary>
        /// Value 93. FinaliseSaleSilent at 94 is a separate member with its own label, and
        /// ReverseFinaliseSale is 95.
        /// </summary>
        [System.ComponentModel.Description("Finalise Sale")] FinaliseSale,
        [System.ComponentModel.Description("Finalise Sale - Silent")] FinaliseSaleSilent,
        [System.ComponentModel.Description("Reverse Finalise Sale")] ReverseFinaliseSale,
        /// <summary>
        /// Value 96, with UnBounceStock at 97; see StockBounce at 34 for the label that differs
        /// only in case.
        /// </summary>
        [System.ComponentModel.Description("BOUNCE STOCK")] BounceStock,
        [System.ComponentModel.Description("UNBOUNCE STOCK")] UnBounceStock,
        /// <summary>
        /// Value 98, labelled "DELETE STOCK", a different member from StockDelete at 33, which is
        /// labelled "Delete Stock".
        /// </summary>
        [System.ComponentModel.Description("DELETE STOCK")] DeleteStock,
        [System.ComponentModel.Description("DELETE TRADE-IN")] DeleteTradeIn,
        [System.ComponentModel.Description("REMOVE TRADE-IN")] RemoveTradeIn,
        /// <summary>
        /// Value 101, the last member under the Sales heading.
        /// </summary>
        [System.ComponentModel.Description("Sale Vehicle Switched")] SaleVehicleSwitched,

        // Staff Task
        [System.ComponentModel.Description("Add Staff Task")] StaffTaskAdd,
        /// <summary>
        /// Value 103. The staff-task members run 102 to 105, with a separate UnComplete member at
        /// 105.
        /// </summary>
        [System.ComponentModel.Description("Update Staff Task")] StaffTaskUpdate,
        [System.ComponentModel.Description("Completed Staff Task")] StaffTaskComplete,
        [System.ComponentModel.Description("UnCompleted Staff Task")] StaffTaskUnComplete,

        // Calendar Event
        [System.ComponentModel.Description("Add Calendar Event")] CalenderEventAdd,
        [System.ComponentModel.Description("Update Calendar Event")] CalenderEventUpdate,

        /// <summary>
        /// Value 108. The part members from here to PartInvoicePicking run 108 to 114 without a
        /// group comment.
        /// </summary>
        [System.ComponentModel.Description("Add New Part")] PartAdd,
        [System.ComponentModel.Description("Edit Parts Detail")] PartUpdate,
        [System.ComponentModel.Description("Activate Part")] PartActivate,

        [System.ComponentModel.Description("Add Stocktake Part")] PartStocktakePartAdd,
        [System.ComponentModel.Description("Update Stocktake Part")] PartStocktakePartUpdate,

        [System.ComponentModel.Description("Update Part Photo")] PartPhotoUpdate,
        [System.ComponentModel.Description("Part Invoice Picking")] PartInvoicePicking,

        /// <summary>
        /// Value 115; RefUserDefinedCode add, update and delete take 115, 116 and 117.
        /// </summary>
        [System.ComponentModel.Description("Add RefUserDefinedCode")] RefUserDefinedCodeAdd,
        [System.ComponentModel.Description("Update RefUserDefinedCode")] RefUserDefinedCodeUpdate,
        [System.ComponentModel.Description("Delete RefUserDefinedCode")] RefUserDefinedCodeDelete,

        // Quote
        [System.ComponentModel.Description("Add Quote")] QuoteAdd,
        /// <summary>
        /// Value 119, between QuoteAdd at 118 and QuoteDelete at 120.
        /// </summary>
        [System.ComponentModel.Description("Update Quote")] QuoteUpdate,
        [System.ComponentModel.Description("Delete Quote")] QuoteDelete,

        //TermCondition
        [System.ComponentModel.Description("Add Terms And Conditions")] TermConditionAdd,
        /// <summary>
        /// Value 122; the terms-and-conditions members run 121 to 123.
        /// </summary>
        [System.ComponentModel.Description("Update Terms And Conditions")] TermConditionUpdate,
        [System.ComponentModel.Description("Delete Terms And Conditions")] TermConditionDelete,

        //EclipseChecklistRequest
        [System.ComponentModel.Description("Add EclipseChecklistRequest")] EclipseChecklistRequestAdd,
        /// <summary>
        /// Value 125. The checklist request has one member for each status change, 125 to 127, and
        /// then delete at 128.
        /// </summary>
        [System.ComponentModel.Description("Mark Completed EclipseChecklistRequest")] EclipseChecklistRequestMarkCompleted,
        [System.ComponentModel.Description("Mark In Progress EclipseChecklistRequest")] EclipseChecklistRequestMarkInProgress,
        [System.ComponentModel.Description("Mark Pending EclipseChecklistRequest")] EclipseChecklistRequestMarkPending,
        [System.ComponentModel.Description("Delete EclipseChecklistRequest")] EclipseChecklistRequestDelete,

        //EclipseTestDrive
        [System.ComponentModel.Description("Add Test Drive")] EclipseTestDriveAdd,
        /// <summary>
        /// Value 130. The test-drive, loan-car and drive-car groups share the same five-member
        /// shape, so their Add members sit five apart at 129, 134 and 139.
        /// </summary>
        [System.ComponentModel.Description("Update Test Drive")] EclipseTestDriveUpdate,
        [System.ComponentModel.Description("Delete Test Drive")] EclipseTestDriveDelete, 
        [System.ComponentModel.Description("Edit Started Test Drive")] EclipseTestDriveEditStarted, 
        [System.ComponentModel.Description("Edit Completed Test Drive")] EclipseTestDriveEditCompleted,
                                                                                        
        /// <summary>
        /// Value 134, declared straight after the test-drive group without a heading of its own.
        /// </summary>
        [System.ComponentModel.Description("Add Loan Car")] EclipseLoanCarAdd,
        [System.ComponentModel.Description("Update Loan Car")] EclipseLoanCarUpdate,
        [System.ComponentModel.Description("Delete Loan Car")] EclipseLoanCarDelete, 
        [System.ComponentModel.Description("Edit Started Loan Car")] EclipseLoanCarEditStarted, 
        [System.ComponentModel.Description("Edit Completed Loan Car")] EclipseLoanCarEditCompleted,

        /// <summary>
        /// Value 139; EclipseDriveCarEditCompleted at 143 ends the three five-member groups.
        /// </summary>
        [System.ComponentModel.Description("Add Drive Car")] EclipseDriveCarAdd,
        [System.ComponentModel.Description("Update Drive Car")] EclipseDriveCarUpdate,
        [System.ComponentModel.Description("Delete Drive Car")] EclipseDriveCarDelete, 
        [System.ComponentModel.Description("Edit Started Drive Car")] EclipseDriveCarEditStarted, 
        [System.ComponentModel.Description("Edit Completed Drive Car")] EclipseDriveCarEditCompleted,

        //EclipseDamagePhoto
        [System.ComponentModel.Description("Add EclipseDamagePhoto")] EclipseDamagePhotoAdd,
        /// <summary>
        /// Value 145. The damage-photo, dealer-plate, sale-client-image and additional-excess
        /// groups take three values each, with their Add members at 144, 147, 150 and 153.
        /// </summary>
        [System.ComponentModel.Description("Update EclipseDamagePhoto")] EclipseDamagePhotoUpdate,
        [System.ComponentModel.Description("Delete EclipseDamagePhoto")] EclipseDamagePhotoDelete,

        //EclipseDealerPlate
        [System.ComponentModel.Description("Add EclipseDealerPlate")] EclipseDealerPlateAdd,
        [System.ComponentModel.Description("Update EclipseDealerPlate")] EclipseDealerPlateUpdate,
        [System.ComponentModel.Description("Delete EclipseDealerPlate")] EclipseDealerPlateDelete,

        //SaleClientImage
        [System.ComponentModel.Description("Add SaleClientImage")] SaleClientImageAdd,
        [System.ComponentModel.Description("Update SaleClientImage")] SaleClientImageUpdate,
        [System.ComponentModel.Description("Delete SaleClientImage")] SaleClientImageDelete,

        //AdditionalExcessAmount
        [System.ComponentModel.Description("Add AdditionalExcessAmount")] AdditionalExcessAmountAdd,
        [System.ComponentModel.Description("Update AdditionalExcessAmount")] AdditionalExcessAmountUpdate,
        [System.ComponentModel.Description("Delete AdditionalExcessAmount")] AdditionalExcessAmountDelete,

        //EclipsePrintServer
        [System.ComponentModel.Description("Add PrintServer")] EclipsePrintServerAdd,
        /// <summary>
        /// Value 157. Here Delete is declared before Update, so EclipsePrintServerUpdate is 158.
        /// </summary>
        [System.ComponentModel.Description("Delete PrintServer")] EclipsePrintServerDelete,
        [System.ComponentModel.Description("Update PrintServer")] EclipsePrintServerUpdate,

        //Dashboard
        [System.ComponentModel.Description("Add Dashboard Item")] DashboardItemAdd,
        /// <summary>
        /// Value 160; the dashboard-item members run 159 to 162.
        /// </summary>
        [System.ComponentModel.Description("Update Dashboard Item")] DashboardItemUpdate,
        [System.ComponentModel.Description("Completed Dashboard Item")] DashboardItemComplete,
        [System.ComponentModel.Description("UnCompleted Dashboard Item")] DashboardItemUnComplete,

        //DashboardGrid
        [System.ComponentModel.Description("Add Dashboard")] DashboardAdd,
        /// <summary>
        /// Value 164, after DashboardAdd at 163.
        /// </summary>
        [System.ComponentModel.Description("Update Dashboard Item")] DashboardUpdate,

        //UpdateUserGridColumnSetting
        [System.ComponentModel.Description("Update User Grid Column Settings")] UpdateUserGridColumnSetting,

        //DeleteUserGridColumnSetting
        [System.ComponentModel.Description("Delete User Grid Column Settings")] DeleteUserGridColumnSetting,

        //SystemOption Core
        [System.ComponentModel.Description("Add System Option")] SystemOptionAdd,
        /// <summary>
        /// Value 168. The user-grid settings above take 165 and 166, and SystemOptionAdd is 167.
        /// </summary>
        [System.ComponentModel.Description("Update System Option")] SystemOptionUpdate,
        [System.ComponentModel.Description("Delete System Option")] SystemOptionDelete,

        //SystemOption
        [System.ComponentModel.Description("Changed Dealer Details")] ChangedDealerDetails,

         //Key
        [System.ComponentModel.Description("Merge branch")] MergeBranch,
        /// <summary>
        /// Value 172; ChangedDealerDetails is 170 and MergeBranch 171.
        /// </summary>
        [System.ComponentModel.Description("Update License Key")] UpdateLicenseKey,


        //UserSettingValue
        [System.ComponentModel.Description("Add UserSetting")] EOLUserSettingAdd,
        /// <summary>
        /// Value 174; the EOL setting members run 173 to 175.
        /// </summary>
        [System.ComponentModel.Description("Add UserSettingValue")] EOLUserSettingValueAdd, 
        [System.ComponentModel.Description("Update UserSettingValue")] EOLUserSettingValueUpdate, 

        //UtilityFrameworkUser
        [System.ComponentModel.Description("Add User")] UserAdd, 
        /// <summary>
        /// Value 177, with UserAdd at 176 and UserDelete at 178.
        /// </summary>
        [System.ComponentModel.Description("Update UserValue")] UserUpdate, 
        [System.ComponentModel.Description("Delete User")] UserDelete,

        //GL
        [System.ComponentModel.Description("GL-PostSaleOutsidePeriod")] GLPostSaleOutsidePeriod,
        /// <summary>
        /// Value 180; the GL members run from GLPostSaleOutsidePeriod at 179 to GLGSTDraft at 185.
        /// </summary>
        [System.ComponentModel.Description("GL-EOY Delete Rollover")] GLEOYDeleteRollover,
        [System.ComponentModel.Description("GL-EOY Rollover")] GLEOYRollover,
        [System.ComponentModel.Description("GL-GST/PAYG")] GLGSTPAYG,
        [System.ComponentModel.Description("GL-PAYG")] GLPAYG,
        [System.ComponentModel.Description("GL-GST REVERSAL")] GLGSTREVERSAL,
        [System.ComponentModel.Description("GL-GSTDraft")] GLGSTDraft,

        //QuoteVehicleAppraisal
        [System.ComponentModel.Description("Add New Quote Vehicle Appraisal")] QuoteVehicleAppraisalAdd,
        /// <summary>
        /// Value 187; the appraisal members run 186 to 190.
        /// </summary>
        [System.ComponentModel.Description("Edit Quote Vehicle Appraisal")] QuoteVehicleAppraisalUpdate,
        [System.ComponentModel.Description("Delele Quote Vehicle Appraisal")] QuoteVehicleAppraisalDelete,
        [System.ComponentModel.Description("Changed quote vehicle purchased from")] QuoteVehicleAppraisalChangeQuoteVehiclePurchasedFrom,
        [System.ComponentModel.Description("Pushed appraisal to valuer")] QuoteVehicleAppraisalPushValuation,

        //Competition
        [System.ComponentModel.Description("Add Competition")] CompetitionAdd,
        /// <summary>
        /// Value 192. The competition members take 191 to 194 and the competition-entry members 195
        /// to 197.
        /// </summary>
        [System.ComponentModel.Description("Edit Competition")] CompetitionUpdate,
        [System.ComponentModel.Description("Delele Competition")] CompetitionDelete,
        [System.ComponentModel.Description("Pick New Winner For Competition")] CompetitionPickNewWinner,

        //CompetitionEntry
        [System.ComponentModel.Description("Add Competition Entry")] CompetitionEntryAdd,
        [System.ComponentModel.Description("Edit Competition Entry")] CompetitionEntryUpdate,
        [System.ComponentModel.Description("Delele Competition Entry")] CompetitionEntryDelete,

        //SYSTEM ROLES
        [System.ComponentModel.Description("Add New System Role")] AddSystemRole,
        /// <summary>
        /// Value 199, between AddSystemRole at 198 and DeleteSystemRole at 200.
        /// </summary>
        [System.ComponentModel.Description("Update System Role")] UpdateSystemRole,
        [System.ComponentModel.Description("Delete System Role")] DeleteSystemRole,

        //IDENTITY USER
        [System.ComponentModel.Description("Send Reset Password Email")] SendResetPassEmail,
        /// <summary>
        /// Value 202; the identity-user members run from SendResetPassEmail at 201 to
        /// DeleteUserMail at 205.
        /// </summary>
        [System.ComponentModel.Description("Reset Password")] ResetPassword,
        [System.ComponentModel.Description("Add New User Mail")] AddUserMail,
        [System.ComponentModel.Description("Update User Mail")] UpdateUserMail,
        [System.ComponentModel.Description("Delete User Mail")] DeleteUserMail,

        //StaffBranch
        [System.ComponentModel.Description("Add Staff Branch")] StaffBranchAdd,
        /// <summary>
        /// Value 207. StaffBranchAdd is 206, and StaffProfileUpdate, SaveClientRestriction and
        /// SendSMS take 209, 210 and 211.
        /// </summary>
        [System.ComponentModel.Description("Update Staff Branch")] StaffBranchUpdate,
        [System.ComponentModel.Description("Delete Staff Branch")] StaffBranchDelete,

        //StaffProfile
        [System.ComponentModel.Description("Update Staff Profile")] StaffProfileUpdate,

        //SaveClientRestriction
        [System.ComponentModel.Description("Save Client Restriction")] SaveClientRestriction,

        //SendSMS
        [System.ComponentModel.Description("Send SMS")] SendSMS,

        //TransportRequest
        [System.ComponentModel.Description("Transport Request Created")] TransportRequestAdd,
        /// <summary>
        /// Value 213, after TransportRequestAdd at 212.
        /// </summary>
        [System.ComponentModel.Description("Update Transport Request")] TransportRequestUpdate,

        //Tag
        [System.ComponentModel.Description("Add Tag")] TagAdd,
        [System.ComponentModel.Description("Update Tag")] TagUpdate,

        //Auction
        [System.ComponentModel.Description("Auction Add Lot")] AuctionAddLot,
        /// <summary>
        /// Value 217. The auction members take 216 to 218, the last values before the append-only
        /// section.
        /// </summary>
        [System.ComponentModel.Description("Auction Remove Lot")] AuctionRemoveLot,
        [System.ComponentModel.Description("Auction Update Lot")] AuctionUpdateLot,

        //Only add below. (Audit uses Custom Enum).  The group isn`t grouped in the sequeunce as it was origional done (Service 23-101222)
        //Stock Vendor Cost Recoveries Posted
        [System.ComponentModel.Description("Stock Vendor Cost Recoveries Posted")] StockVendorCostRecoveriesPost,

        //Staff Attendance
        [System.ComponentModel.Description("Staff Attendance IN")] StaffAttendanceClockIN,
        /// <summary>
        /// Value 221. StockVendorCostRecoveriesPost is 219 and the attendance members run 220 to
        /// 225.
        /// </summary>
        [System.ComponentModel.Description("Staff Attendance OUT")] StaffAttendanceClockOUT,
        [System.ComponentModel.Description("Staff Attendance Break IN")] StaffAttendanceBreakClockIN,
        [System.ComponentModel.Description("Staff Attendance Break OUT")] StaffAttendanceBreakClockOUT,
        [System.ComponentModel.Description("Staff Attendance Changed")] StaffAttendanceChanged,
        [System.ComponentModel.Description("Staff Attendance Delete")] StaffAttendanceDelete,

        /// <summary>
        /// Value 226; the three payroll members follow at 227 to 229.
        /// </summary>
        [System.ComponentModel.Description("Buyer Stopped")] StockBuyerStopped,
        [System.ComponentModel.Description("Posted Payrun from Eclipse Payroll")] PayrollIntergrationPostPayrun,
        [System.ComponentModel.Description("Posted Disbursments from Eclipse Payroll")] PayrollIntergrationPostDisbursements,
        [System.ComponentModel.Description("Posted Disbursments from Eclipse Payroll")] PayrollIntergrationPostSuper,

        //Stock Upload
        [System.ComponentModel.Description("Stock Upload Log Message")] StockUploadLog,
        /// <summary>
        /// Value 231; StockUploadLog above it is 230.
        /// </summary>
        [System.ComponentModel.Description("ESign Document Sent")] ESignDocumentSent,
        /// <summary>
        /// Value 232, the highest. A member appended after it takes 233 and leaves every existing
        /// value unchanged.
        /// </summary>
        [System.ComponentModel.Description("ESign Document Deleted")] ESignDocumentDeleted
    }
}
