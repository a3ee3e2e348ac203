using System;
using JALLELIX.Security.AccessControl;

namespace JALLELIX.Evnotia
{
    #region Enums

    /// <summary>
    /// Bank Types 
    /// </summary>
    public enum BankType
    {
        /// <summary>
        /// Explicit numeric values start at 1; changing them alters the meaning of values already
        /// stored or exchanged.
        /// </summary>
        YKB = 1,
        GARANTI = 2,
        ALBARAKA = 3,
        VAKIFBANK = 4,
    }

    /// <summary>
    /// Transaction Types
    /// </summary>
    public enum TransactionType
    {
        /// <summary>
        /// Values are persisted or exchanged as numbers; append new members instead of renumbering.
        /// </summary>
        BuyCredit = 1,
        Registration = 2,
        AddCompanyMember = 3,
        RemoveCompanyMember = 4,
        TransferCredit = 5,
        CancelTransferCredit = 6,
        CompanyBuy = 7, // without auth
        CompanyBuy2 = 8 // with auth
    }

    /// <summary>
    /// Transaction Statuses
    /// </summary>
    public enum TransactionStatus
    {
        /// <summary>
        /// Fixed numeric values; Success and Fail are distinct from the intermediate POS and
        /// signing stages.
        /// </summary>
        Started = 1,
        PosSuccess = 2,
        SigningSuccess = 3,
        Success = 4,
        Fail = 5,
        BuyCurrentCreditOnCard = 6,
        AddCurrentCreditOnCard = 7
    }

    /// <summary>
    /// Card Reading Exceptions
    /// </summary>
    public enum CardReadExceptions
    {
        /// <summary>
        /// Starts at 0, so the default value of this enum is notInitialized.
        /// </summary>
        notInitialized = 0,
        notInstalled = 1,
        cardBlocked = 2,
        pinBlocked = 3,
    }

    // SignatureStatus stays out: the copy in Enums.cs is built; it has the Waiting status that
    // GetSignature polling needs.
#if DUPLICATE_ENUMS
    public enum SignatureStatus
    {
        /// <summary>
        /// Starts at 1, so Fail is 2 and CertificateNotFound is 3; the default value 0 matches no
        /// member.
        /// </summary>
        OK = 1,
        Fail,
        CertificateNotFound
    }

#endif
    /// <summary>
    /// Details about error in the system
    /// </summary>
    public enum ErrorCodes
    {
        /// <summary>
        /// OK is 1, not 0; a default-initialized ErrorCodes is Unknown.
        /// </summary>
        UnHandledException = -1,         // unhandled exception
        Unknown = 0,                     // unknown error
        OK,                              // nothing is wrong
        UnauthorizedAccess,              // user tries to connect to the server directly or user does not exist
        TransactionFailed,               // failed transactions are listed in the Log table
        /// <summary>
        /// Implicitly 4, one after TransactionFailed.
        /// </summary>
        OutOfCredit
    }
    /// <summary>
    /// Association of a user with the Member or CompanyMember context
    /// </summary>
    public enum UserContext { CompanyMember, Member }
    #endregion

    #region Logging

    /// <summary>
    /// Type of a log entry in the system
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// ServerException
        /// </summary>
        ServerException = 1,
        /// <summary>
        /// ClientException 
        /// </summary>
        ClientException = 2,
        /// <summary>
        /// Information
        /// </summary>
        Information = 3,
    }
    /// <summary>
    /// What type of application is logging.  
    /// </summary>
    public enum ApplicationType
    {
        /// <summary>
        /// WindowsAppApplication
        /// </summary>
        WindowsAppApplication,
        /// <summary>
        /// WebAppApplication
        /// </summary>
        WebAppApplication,
        /// <summary>
        /// BankApplication
        /// </summary>
        BankApplication,
        /// <summary>
        /// ServerApplication
        /// </summary>
        ServerApplication
    }
    #endregion
}
