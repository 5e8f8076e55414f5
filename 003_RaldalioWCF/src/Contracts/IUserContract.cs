/*
 * Defines the WCF service contract for user and client records and their related data: teams,
 * houses, consents, training, leave balances, alerts, goals and action plans, progress notes,
 * exits and audits. Each method is exposed as its own request-reply operation, with its arguments
 * serialized into the request message and its result or fault into the reply. The interface keeps
 * no state and enforces no call order, so any ordering the service needs lives in the implementing
 * class. Changing a method name or parameter list changes the published message shape, so existing
 * client proxies must be regenerated.
 */
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Leave;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Raldalio.WCF.Contracts {
    /// <summary>
    /// With SessionMode.Allowed the binding decides whether calls share a session: session-capable
    /// bindings such as NetTcpBinding get one, while BasicHttpBinding runs each call on its own. No
    /// operation sets IsInitiating or IsTerminating, so a client may call any operation first and
    /// in any order.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IUserContract {
        /// <summary>
        /// WCF names each operation after its method, so method names must stay unique within this
        /// contract; an overload would need its own Name on OperationContract or the service fails
        /// to open.
        /// </summary>
        [OperationContract]
        NextOfKin GetAgent(int userId);

        /// <summary>
        /// The false default on includeTerminated applies only to C# callers compiled against this
        /// interface; proxies generated from service metadata do not carry it, so those callers
        /// always send the value explicitly.
        /// </summary>
        [OperationContract]
        List<User> GetUsersPhoneUserListRole(Role role, int roleId, int id, bool includeTerminated = false);

        [OperationContract]
        List<User> GetClientsWithRisks(int roleId, int userId);

        /// <summary>
        /// Enum arguments such as LeaveBalanceType are serialized by member name, so a cast value
        /// that matches no member fails serialization and the call is never sent.
        /// </summary>
        [OperationContract]
        LeaveBalanceInformation GetLeaveInformation(int userId, LeaveBalanceType type);

        [OperationContract]
        double GetAverageHours(int userId, int weeks);

        /// <summary>
        /// A null list returned by the service arrives at the client as null rather than as an
        /// empty list, so callers of list-returning operations check for both.
        /// </summary>
        [OperationContract]
        List<LeaveBalance> GetLeaveBalances();

        [OperationContract]
        List<LeaveBalance> GetLeaveBalancesByUserId(int userId);

        [OperationContract]
        int UpdateLeaveBalance(LeaveBalance leave);

        [OperationContract]
        int UpdateAlert(Alert alert);

        [OperationContract]
        bool DeleteAlert(Alert alert);

        [OperationContract]
        List<Alert> GetAlertsByUser(int userId);

        [OperationContract]
        List<User> GetUsersWithLeaveBalances(bool includeTerminated);

        [OperationContract]
        List<User> GetPayrollUsers();

        [OperationContract]
        List<User> GetUsersWithFunding();

        [OperationContract]
        List<User> GetTrainingOverviewUsers();

        /// <summary>
        /// No void operation here sets IsOneWay, so callers still wait for the service to finish
        /// and receive any fault it raises, just as with operations that return a value.
        /// </summary>
        [OperationContract]
        void DeleteGoalStep(int id);

        [OperationContract]
        List<User> GetSILInvoicingUsers(DateTime maximum);

        /// <summary>
        /// Arguments cross the channel as serialized copies, so changes the service makes to the
        /// User it receives do not reach the caller's object; only returned values travel back.
        /// </summary>
        [OperationContract]
        void UpdateDisabilities(User user);

        [OperationContract]
        List<Exit> GetExits(int userId);

        [OperationContract]
        void TerminateClient(int userId, DateTime terminateDate);

        [OperationContract]
        void UpdateTermatinationDate(int userId, DateTime terminationDate);

        [OperationContract]
        List<User> GetRosterUsers(RoleType roleType);

        /// <summary>
        /// The whole list of User objects is serialized into one request, so a large list can
        /// exceed the binding's MaxReceivedMessageSize and be rejected before the service method
        /// runs.
        /// </summary>
        [OperationContract]
        List<NextOfKin> GetContactsFromUsers(List<User> users);

        [OperationContract]
        bool DeleteNoConsent(NoConsent consent, int auditUserId, int clientId);

        [OperationContract]
        int UpdateConsent(NoConsent consent, int auditUserId);

        [OperationContract]
        int UpdateMediaConsent(MediaConsent consent, int auditUserId);

        [OperationContract]
        int UpdateRaldalioConsent(RaldalioConsent consent, int auditUserId);

        [OperationContract]
        List<NoConsent> GetConsent(int userId);

        [OperationContract]
        List<MediaConsent> GetMediaConsent(int userId);

        [OperationContract]
        List<RaldalioConsent> GetRaldalioConsent(int userId);

        [OperationContract]
        List<Ethnicity> GetAllEthnicities();

        [OperationContract]
        List<Languages> GetAllLanguages();

        [OperationContract]
        List<Languages> GetLanguagesByUserId(int userId);

        [OperationContract]
        List<Ethnicity> GetEthnicitiesByUserId(int userId);

        [OperationContract]
        int UpdateEthnicities(Ethnicity ethnicities, int auditUserId);

        [OperationContract]
        int UpdateLanguage(Languages ethnicities, int auditUserId);

        [OperationContract]
        StaffTraining GetStaffTraining(int userId);

        [OperationContract]
        int UpdateOtherTraining(OtherTraining training, int auditUserId);

        [OperationContract]
        int UpdateHealthTraining(HealthTraining training, int auditUserId);

        [OperationContract]
        int UpdateFurtherTraining(FurtherTraining training, int auditUserId);

        [OperationContract]
        void UpdateStaffTraining(StaffTraining training, int auditUserId);

        [OperationContract]
        List<TaxiInformation> GetAllTaxiInformation(int userId);

        [OperationContract]
        int UpdateTaxiInformation(TaxiInformation taxi, int auditUserId);

        [OperationContract]
        int UpdateTaxiCompany(TaxiCompany taxi, int auditUserId);

        [OperationContract]
        List<TaxiCompany> GetAllTaxiCompanies();

        [OperationContract]
        AboutMe GetAboutMe(int userId);

        [OperationContract]
        void UpdateAboutMe(AboutMe item, int auditUserId);

        [OperationContract]
        void UpdateContractorClients(User user);

        [OperationContract]
        Team GetTeamByLeaderId(int userId);

        [OperationContract]
        void UpdateUserContractors(User user);

        /// <summary>
        /// For C# callers the three defaulted flags bind by position, and any left out become
        /// false; for example GetVisibleUsersById(5, role, true) sets includeTerminated and leaves
        /// includeServiceLine and viewAllUsers false.
        /// </summary>
        [OperationContract]
        List<User> GetVisibleUsersById(int userId, Role role, bool includeTerminated = false, bool includeServiceLine = false, bool viewAllUsers = false);

        [OperationContract]
        List<User> GetTeamUsersByRole(int userId, Role role, bool includeTerminated = false, bool includeServiceLine = false);

        [OperationContract]
        List<TeamType> GetAllTeamTypes();

        [OperationContract]
        List<Team> GetAllTeams(TeamType teamType);

        [OperationContract]
        int UpdateTeam(Team team, int auditUserId);

        [OperationContract]
        TeamType GetTeamTypeById(int id);

        [OperationContract]
        void UpdateTeamUsers(Team team);

        [OperationContract]
        int UpdateTeamType(TeamType teamType, int auditUserId);

        [OperationContract]
        Team GetTeamById(int id);

        [OperationContract]
        List<Team> GetTeamsByUserId(int userId);

        [OperationContract]
        bool DeleteHouse(int id);

        /// <summary>
        /// The FaultContract lets the service send a typed UserIdException fault that clients catch
        /// as FaultException&lt;UserIdException&gt;; it is the only fault declared in this
        /// contract, so other service errors reach clients as undeclared faults. The exception type
        /// must be serializable for the fault to be sent.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Entity.Exceptions.UserIdException))]
        int UpdateUser(User user, int auditUserId);

        [OperationContract]
        bool DeleteUser(int userId, int auditUserId);

        [OperationContract]
        void UpdateMyUser(MyUser myUser, int auditUserId);

        [OperationContract]
        string EditUser(User user, int auditUserId, string oldAlphaId);

        [OperationContract]
        User GetUser(int id);

        [OperationContract]
        List<MyUser> GetMyUsersByClientId(int clientId);

        [OperationContract]
        List<MyUser> GetMyUsersByStaffId(int staffId);

        [OperationContract]
        void UpdateMyStaff(int clientId);

        [OperationContract]
        void ClearAndRefreshMyStaff(int clientId);

        [OperationContract]
        void RefreshAllClientsMyStaff();

        [OperationContract]
        User GetUserInformation(int id);

        [OperationContract]
        List<User> GetUsersByRole(RoleType roleType, bool includeTerminated = false);

        [OperationContract]
        List<User> GetUsersWithServiceLines(RoleType roleType, bool includeTerminated = false);

        [OperationContract]
        List<User> GetUsersForStatistics(bool includeTerminated = false);

        [OperationContract]
        List<User> GetUsersByRoleId(RoleType roleType, int roleId, int id, bool includeTerminated = false);

        [OperationContract]
        List<User> GetUsersByPermission(Role role, int id, bool includeTerminated = false);

        [OperationContract]
        List<User> GetUsersByStartDate(RoleType roleType, DateTime minimum, DateTime maximum);

        [OperationContract]
        List<User> GetClientProgress(RoleType roleType, bool includeTerminated = false);

        [OperationContract]
        int UpdateExit(Exit exit, bool terminateClient, int auditUserId);

        [OperationContract]
        int UpdateNote(ProgressNote progressNote, int auditUserId);

        [OperationContract]
        int UpdateRoutine(Routine routine);

        [OperationContract]
        List<Routine> GetRoutine(int id);

        [OperationContract]
        int UpdateExpense(Expense expense);

        /// <summary>
        /// The element type is int?, so the returned list may hold null entries that callers must
        /// test before use.
        /// </summary>
        [OperationContract]
        List<int?> GetCurrentStaffIds(int id);

        [OperationContract]
        List<User> GetCurrentClients(int id);

        [OperationContract]
        List<User> GetCurrentStaff(int id);

        [OperationContract]
        List<MyStaffUser> GetCurrentMyStaff(int id);

        [OperationContract]
        List<int?> GetStaffHistory(int id);

        [OperationContract]
        void ActivateUser(bool activate, int id);

        [OperationContract]
        List<StaffReview> GetStaffReviews(int userId, int userRank);

        [OperationContract]
        List<StaffReview> GetAllStaffReviews();

        [OperationContract]
        List<StaffReview> GetStaffReviewsByUser(int userId);

        [OperationContract]
        List<ProgressNote> GetProgressNotes(int userId);

        [OperationContract]
        List<ProgressNote> GetAllProgressNotes();

        [OperationContract]
        List<ProgressNote> GetProgressNotesByDate(DateTime minimum, DateTime maximum);

        [OperationContract]
        List<ProgressNote> GetNotesByPermission(Role role, int userId, DateTime startDate, DateTime endDate);

        [OperationContract]
        List<ProgressNote> GetProgressNotesByAmount(int userId, int skip, int take);

        [OperationContract]
        void DeleteNote(int id);

        [OperationContract]
        void DeleteRoutine(int id);

        [OperationContract]
        void DeleteNextOfKin(int id);

        [OperationContract]
        List<Exit> GetLatestExits();

        [OperationContract]
        void SetTerminationDate(int id, DateTime terminationDate);

        [OperationContract]
        int CalculateStaffReviews();

        [OperationContract]
        List<House> GetClientHouses();

        [OperationContract]
        void AddClientHouse(House house);

        [OperationContract]
        House GetHouse(int id);

        [OperationContract]
        int UpdateLeaveAdjustment(LeaveAdjustment adjustment, int auditUserId);

        [OperationContract]
        List<LeaveAdjustment> GetManualAdjustments(int id);

        [OperationContract]
        List<Routine> GetRoutines(int id);

        [OperationContract]
        List<NextOfKin> GetNextOfKin(int id);

        [OperationContract]
        void UpdateAddress(User user, int auditUserId);

        [OperationContract]
        int UpdateNextOfKin(NextOfKin nextOfKin, int auditUserId);

        [OperationContract]
        int UpdateStaffReview(StaffReview review);

        /// <summary>
        /// userId and disabilityId are both int, so swapping them still compiles and sends a
        /// well-formed request; only argument order tells them apart.
        /// </summary>
        [OperationContract]
        void UpdateDisability(int userId, int disabilityId, bool primaryDisability);

        [OperationContract]
        PrimaryDisability GetPrimaryDisability(int userId);

        [OperationContract]
        string GenerateContractorId();

        [OperationContract]
        void DeleteDisability(int userId, int disabilityId);

        [OperationContract]
        int UpdateGoal(Goal goal, int auditUserId);

        [OperationContract]
        Goal GetGoalById(int goalId);

        [OperationContract]
        List<Goal> GetGoalsByUser(int userId);

        [OperationContract]
        int UpdateGoalSteps(GoalStep goalStep, int auditUserId);

        [OperationContract]
        int UpdateSILActionPlan(SILActionPlan actionPlan, int auditUserId);

        [OperationContract]
        List<ActionPlan> GetActionPlans(int userId);

        [OperationContract]
        bool TestFunction();

        [OperationContract]
        SafetyPlan GetSafetyPlan(int actionPlanId);

        [OperationContract]
        List<SILActionPlan> GetSILActionPlans(int userId);

        [OperationContract]
        void UpdateSafetyPlan(ActionPlan actionPlan, int auditUserId, bool addSafetyPlan);

        [OperationContract]
        void SetAllGoalPercentages();

        [OperationContract]
        List<Entity.Items.ClientLocationItem> GetUserAndLocations(RoleType roleType, bool includeTerminated);

        [OperationContract]
        string GetLocation(int userId, RoleType roleType);

        [OperationContract]
        List<Disability> GetUserDisabilities(int userId);

        [OperationContract]
        List<Goal> GetGoals(bool includeTerminated = false);

        [OperationContract]
        List<ProgressNote> GetAllNotes();

        [OperationContract]
        List<ProgressNote> GetNotesByAuthor(int authorId);

        [OperationContract]
        List<Audit> GetAuditsByUser(int id);

        [OperationContract]
        List<Audit> GetAuditsById(int id);

        /// <summary>
        /// A null name is sent as a nil element and reaches the service as null, so the
        /// implementing method decides how an empty search is treated.
        /// </summary>
        [OperationContract]
        List<Audit> GetAuditsByString(string name);
    }
}
