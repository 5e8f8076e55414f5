/*
 * Declares the WCF service contract for sign-in and credentials: password, key and PIN checks,
 * impersonation, login and mobile records, a maintenance-mode query and a database-creation call.
 * Each method is its own request-reply operation that a service class implements and clients call
 * through proxies. Method and parameter names become names in the messages on the wire.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Entity.Items.Settings;

namespace Raldalio.WCF.Contracts
{
    /// <summary>
    /// Namespace sets the XML namespace of every message and of the published metadata, so changing
    /// it breaks clients generated against the old value. The FaultContract on AuthenticatePCUser
    /// lets that operation return a typed TerminatedUserException fault, which clients can catch by
    /// type.
    /// </summary>
    [ServiceContract(Namespace = "https://Raldalio.service.example/RaldalioRelease/Services")]
    public interface IAccessContract
    {
        // Generic

        [OperationContract]
        MaintenanceInformation GetMaintenanceMode();

        // Access

        [OperationContract]
        [FaultContract(typeof(TerminatedUserException))]
        User AuthenticatePCUser(string username, string password, string version);

        [OperationContract]
        bool UpdatePassword(int id, string password, bool usingTempPassword);

        /// <summary>
        /// Parameter names become message element names, so renaming Token or any other parameter
        /// changes the wire format that existing clients expect.
        /// </summary>
        [OperationContract]
        User GetUserImpersonationToken(string Token);

        [OperationContract]
        User AuthenticateImpersonationPCUser(string username, string password);

        [OperationContract]
        User AuthenticateImpersonationMobileUser(int LoggedInUserId, string impersonationToken);

        [OperationContract]
        User AuthenticateKey(string key);

        [OperationContract]
        User AuthenticateKeyEntity(string key);

        [OperationContract]
        bool UpdateKey(int id, string key);

        [OperationContract]
        User AuthenticatePin(int pin);

        [OperationContract]
        bool UpdatePin(int id, int pin);

        /// <summary>
        /// IsOneWay is not set, so void operations such as this one are still request-reply: the
        /// caller waits until the call finishes and receives any fault.
        /// </summary>
        [OperationContract]
        void SetPassword(int id, string password, bool usingTempPassword);

        [OperationContract]
        List<User> GetLogins();

        [OperationContract]
        Login GetLoginsByUserId(int userId);

        [OperationContract]
        string GetPin(int userId);

        [OperationContract]
        string GetPinByMobile(string mobileId);

        /// <summary>
        /// The isTestUser default applies only to C# callers compiled against this interface.
        /// Generated service metadata carries no default value, so proxy clients must pass it.
        /// </summary>
        [OperationContract]
        int UpdateLogin(Login login, int auditUserId, bool isTestUser = false);

        [OperationContract]
        bool CheckUsername(int id, string username);

        [OperationContract]
        int UpdateMobile(Mobile mobile);

        [OperationContract]
        Mobile GetMobile(string mobileId);

        [OperationContract]
        void CreateDatabase();
    }
}
