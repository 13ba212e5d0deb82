/*
 * Sends the client's account, file, invitation and update requests, and turns each server response
 * into an event for the UI. A caller fills an SSTransactionData subclass and passes it to
 * EncodeTransaction; the matching Prepare method adds headers, a JSON body and a URL, then hands
 * the Transaction to the HTTP engine. The engine's TransactionEvent comes back to
 * OnTransactionStateChanged. That method screens for a suspended or deleted domain, then either
 * routes the response to a Trans_ handler or raises the matching event with its error flag set.
 * Image uploads go through a separate uploader and OnImageUploaded. After an authorisation
 * failure, ImplicitLogin logs in again with stored credentials and then replays the pending
 * request or upload.
 */
namespace SimpleShareWPF.engine
{
    using DordaTix.HTTP;
    using SimpleShareWPF.Notification;
    using SimpleShareWPF.Parsing;
    using SimpleShareWPF.WPFForm.History;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Net;

    using Config = SimpleShareWPF.Configuration.AppConfig;
    using Util = SimpleShareWPF.Helpers.Utilityhelper;
    using Const = SimpleShareWPF.Constant.Constant;
    using DataHelper = SimpleShareWPF.Helpers.DataTableHelper;
    using SimpleShareWPF.Helpers;
    using SimpleShareWPF.HTTP;

    /// <summary>
    /// Each instance holds one HTTP engine, one image uploader, the replay slot BeforeImplicitLogin
    /// and the implicit-login attempt counter. The transaction ID counter and the error event are
    /// static, so every instance shares them.
    /// </summary>
    public class SSTransactionManager
    {
        #region Public methods

        /// <summary>
        /// Both the engine and the uploader must exist before any subscription, because each
        /// handler is attached to the events member of one of these objects.
        /// </summary>
        public SSTransactionManager()
        {
            httpEngine = new HTTPEngine();
            imageUploader = new HTTPImageUploader();
            // Progress reports from the uploader are not interpreted here. OnProgreeBarUpdate only
            // forwards their numbers to ProgressBarUpdated.
            imageUploader.events.ProgreeBarUpdate += new Notification.HTTPNotificationEvents.NotifyProgressBarUpdate(OnProgreeBarUpdate);

            // Subscribe for transaction events
            SubscribeForTransactionEvents();
        }
        #endregion

        #region Miscellaneous methodss
        /// <summary>
        /// Connects request completion and upload completion to this instance. Each call adds
        /// another handler, so a second call would deliver every response twice.
        /// </summary>
        private void SubscribeForTransactionEvents()
        {
            httpEngine.events.TransactionEvent += new Notification.HTTPNotificationEvents.NotifyTransactionEvent(OnTransactionStateChanged);
            imageUploader.events.ImageUploadEvent += new Notification.HTTPNotificationEvents.NotifyImageUploadEvent(OnImageUploaded);
        }

        /// <summary>
        /// Central router for every finished request. The checks run in a fixed order: a suspended
        /// domain wins over a deleted one, and both win over the error and success paths, so those
        /// responses never reach the per-type events. A failed domain lookup is not treated as an
        /// error here; it takes the success switch like any other lookup.
        /// </summary>
        private void OnTransactionStateChanged(object sender, TransactionEventArgs args)
        {
            // The raw response text is screened first. A match is reported straight to the capture
            // history window's singleton, not through an event of this class.
            if (CheckDomainSuspend(args.currentTransaction.transactionResponseData.ToString()))
            {
                SimpleShareWPF.WPFForm.History.MS_CaptureHistory.Instance.DomainSuspend(args.currentTransaction.transactionResponseData);
            }
            else if (CheckDomainDeleted(args.currentTransaction.transactionResponseData.ToString()))
            {
                SimpleShareWPF.WPFForm.History.MS_CaptureHistory.Instance.DomainDeleted(args.currentTransaction.transactionResponseData);
            }
            else
            {
                // A failed request takes this branch unless it is a domain lookup. ETransGetDomain
                // failures drop through to the switch below and reach Trans_GetDomain.
                if (args.currentTransaction.IsError &&
                   (TransactionType)args.currentTransaction.transactionType != TransactionType.ETransGetDomain)
                {
                    // When the failure carries the implicit-login flag, the session is dropped and
                    // a new login with stored credentials is started. Whatever data was last
                    // stored in BeforeImplicitLogin stays there, so Trans_PostLogin can resend it
                    // once that login succeeds.
                    if (args.ImplicitLogin)
                    {
                        Util.WriteToLogFile("Debug ImplicitLogin fails After Request = ", true, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);

                        var appConfig = Config.GetInstance();
                        if (appConfig != null)
                        {
                            // With the cookie emptied, any upload method called before the new
                            // login completes finds a zero-length cookie and reports the
                            // login-required message instead of reusing the old session.
                            appConfig.SessionCookie = string.Empty;
                        }

                        ImplicitLogin();
                    }
                    else if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransCheckForUpdate)
                    {
                        var appConfig = Config.GetInstance();
                        // A failed update check is reported through CheckForUpdated with the error
                        // flag true and a fixed message. The force-upgrade argument is passed as
                        // the string "false".
                        CheckForUpdated(Const.EMPTY, Const.EMPTY, Const.EMPTY, true, "Error while processing the request. Please try again later.", "false", Const.EMPTY);
                    }
                    else
                    {
                        // Every other failure is reported through its own event with error true
                        // and the raw response text as the message. The if statements are
                        // independent, but no type matches more than one of them. Types without a
                        // branch here, such as post-login or logout, raise nothing when they fail.
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransLogin)
                        {
                            // A failed login passes the raw response as the message and an empty
                            // code. ClearData_LoginFailed then wipes the stored account before
                            // reporting.
                            ClearData_LoginFailed(args.currentTransaction.transactionResponseData, Const.EMPTY);

                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransGetSignUpUrl)
                        {
                            getSignUpURL(true, args.currentTransaction.transactionResponseData.ToString(), string.Empty);
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransSetPassword)
                        {
                            SetPassword(true, args.currentTransaction.transactionResponseData);
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransSignUp)
                        {
                            SignUp(Const.EMPTY, Const.EMPTY, true, args.currentTransaction.transactionResponseData.ToString(), string.Empty);
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransInvitationSend)
                        {
                            InvitationSend(true, args.currentTransaction.transactionResponseData.ToString());
                        }
                        // Both invitation-list variants report through the same event, so a
                        // listener cannot tell from the call which endpoint variant failed.
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransGetInvitationList ||
                            (TransactionType)args.currentTransaction.transactionType == TransactionType.ETransGetInvitationList_TinyTake)
                        {
                            GetInvitationList(true, args.currentTransaction.transactionResponseData.ToString());
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransGetCurrentStatus)
                        {
                            GetCurrentStatus(true, args.currentTransaction.transactionResponseData.ToString());
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransGetConfiguration)
                        {
                            GetConfiguration(true, args.currentTransaction.transactionResponseData.ToString());
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransGetHistory)
                        {
                            GetHistory(true, args.currentTransaction.transactionResponseData.ToString());
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransDeleteFile)
                        {
                            // The replay data argument is null on the failure path, while the
                            // success path passes BeforeImplicitLogin.
                            DeleteFile(true, args.currentTransaction.transactionResponseData.ToString(), null);
                        }
                        // All three forgot-password steps share one event. The step that failed
                        // can only be told apart by the message text.
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransForgotPassword ||
                            (TransactionType)args.currentTransaction.transactionType == TransactionType.ETransForgotPassword_Part2 ||
                            (TransactionType)args.currentTransaction.transactionType == TransactionType.ETransForgotPassword_Part3)
                        {
                            ForgotPassword(true, args.currentTransaction.transactionResponseData.ToString());
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransGetPlan)
                        {
                            getCurrentPlanimage(true, args.currentTransaction.transactionResponseData.ToString());
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransRenameFile)
                        {
                            RenameFile(true, args.currentTransaction.transactionResponseData.ToString(), null);
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransUpdateTags)
                        {
                            // The file ID is read back from the request's own transData, which
                            // EncodeTransaction attached to the transaction. This cast holds only
                            // because the branch is limited to UpdateTags requests.
                            UpdateTags(true, args.currentTransaction.transactionResponseData.ToString(), ((UpdateTags)args.currentTransaction.transData).fileID, null);
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransLoginSSO)
                        {
                            LoggedIn_SSO(true, args.currentTransaction.transactionResponseData.ToString(), null);
                        }
                        if ((TransactionType)args.currentTransaction.transactionType == TransactionType.ETransFetchSession)
                        {
                            // A failed session fetch reports the cookie from the event arguments
                            // rather than the response body, the same value the success path uses.
                            fetchSession(true, args.cookie.ToString());
                        }
                    }
                }
                else
                {
                    // Parses successful responses, and every domain-lookup response, through a
                    // per-type handler. A ping is accepted and ignored. Logout, and any type
                    // without a case, raises nothing.
                    switch ((TransactionType)args.currentTransaction.transactionType)
                    {
                        case TransactionType.ETransFetchSession:
                            Trans_Fetch(args);
                            break;
                        case TransactionType.ETransLoginSSO:
                            Trans_LoginSSO(args);
                            break;
                        case TransactionType.ETransGetPlan:
                            Trans_GetPlan(args);
                            break;
                        case TransactionType.ETransLogin:
                            Trans_Login(args);
                            break;
                        case TransactionType.ETransGetSignUpUrl:
                            Trans_GetSignUpUrl(args);
                            break;
                        // The domain-lookup case is reached on both success and failure, because
                        // the error branch above excludes this type.
                        case TransactionType.ETransGetDomain:
                            Trans_GetDomain(args);
                            break;
                        case TransactionType.ETransPostLogin:
                            Trans_PostLogin(args);
                            break;
                        case TransactionType.ETransPing:
                            break;
                        case TransactionType.ETransCheckForUpdate:
                            Trans_CheckForUpdate(args);
                            break;
                        case TransactionType.ETransSignUp:
                            Trans_SignUp(args);
                            break;
                        case TransactionType.ETransSetPassword:
                            Trans_SetPassword(args);
                            break;
                        case TransactionType.ETransInvitationSend:
                            Trans_SendInvitation(args);
                            break;
                        case TransactionType.ETransGetInvitationList:
                        case TransactionType.ETransGetInvitationList_TinyTake:
                            Trans_GetInvitationList(args);
                            break;
                        case TransactionType.ETransGetCurrentStatus:
                            Trans_GetCurrentStatus(args);
                            break;
                        case TransactionType.ETransGetConfiguration:
                            Trans_GetConfiguration(args);
                            break;
                        case TransactionType.ETransGetHistory:
                            Trans_GetHistory(args);
                            break;
                        case TransactionType.ETransDeleteFile:
                            Trans_DeleteFile(args);
                            break;
                        case TransactionType.ETransForgotPassword:
                        case TransactionType.ETransForgotPassword_Part2:
                        case TransactionType.ETransForgotPassword_Part3:
                            Trans_ForgotPassword(args);
                            break;
                        case TransactionType.ETransRenameFile:
                            Trans_RenameFile(args);
                            break;
                        case TransactionType.ETransUpdateTags:
                            Trans_UpdateTags(args);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Returns true when the parsed response has an error table whose message column exactly
        /// equals one fixed text, compared case-insensitively under the invariant culture. Null or
        /// empty input gives false. A parse failure is logged with its stack trace and also gives
        /// false, so bad JSON is never treated as a deleted domain.
        /// </summary>
        private bool CheckDomainDeleted(string data)
        {
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    // The lookups below go by the table and column names in the DataSet that
                    // DataHelper builds from the JSON. The error object of the response must
                    // therefore appear as a table named error.
                    DataSet dataSet = DataHelper.GetDataFromJSON(data, "");
                    if (dataSet.Tables.Contains("error"))
                    {
                        DataRowCollection rows = dataSet.Tables["error"].Rows;
                        foreach (DataRow dr in rows)
                        {
                            // Column presence is checked before indexing. Indexing a DataRow by a
                            // missing column name throws, so rows without a message field are
                            // skipped instead.
                            if (dr.Table.Columns.Contains("message"))
                            {
                                string message = dr["message"].ToString();
                                if (message.Equals("Login Failed. Please check the domain URL you have entered.", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.WriteToLogFile("CheckDomainDeleted:ex:" + ex.StackTrace, true, true, SimpleShareWPF.Helpers.Utilityhelper.LogType.Error);
            }
            return false;
        }
        /// <summary>
        /// Decides from structured flags first and raw text second whether the server reports the
        /// domain as suspended. Only the first table found among ms_response, ms_error and
        /// ms_errors is scanned for is_domain_suspended, because the three tests form an else-if
        /// chain. Whatever that scan finds, the text test at the end can still return true.
        /// Exceptions are logged and give false.
        /// </summary>
        private bool CheckDomainSuspend(string data)
        {
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    DataSet dataSet = DataHelper.GetDataFromJSON(data, "");
                    if (dataSet.Tables.Contains("ms_response"))
                    {
                        DataRowCollection rows = dataSet.Tables["ms_response"].Rows;
                        foreach (DataRow dr in rows)
                        {
                            if (dr.Table.Columns.Contains("is_domain_suspended"))
                            {
                                // The flag is read as text and converted by the helper, so a
                                // single row whose flag converts to true is enough. Later rows are
                                // not examined.
                                if (Util.GetBoolFromString(dr["is_domain_suspended"].ToString()))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else if (dataSet.Tables.Contains("ms_error"))
                    {
                        DataRowCollection rows = dataSet.Tables["ms_error"].Rows;
                        foreach (DataRow dr in rows)
                        {
                            if (dr.Table.Columns.Contains("is_domain_suspended"))
                            {
                                if (Util.GetBoolFromString(dr["is_domain_suspended"].ToString()))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else if (dataSet.Tables.Contains("ms_errors"))
                    {
                        DataRowCollection rows = dataSet.Tables["ms_errors"].Rows;
                        foreach (DataRow dr in rows)
                        {
                            if (dr.Table.Columns.Contains("is_domain_suspended"))
                            {
                                if (Util.GetBoolFromString(dr["is_domain_suspended"].ToString()))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    // Text fallback that runs whether or not one of the tables existed. A body
                    // containing DOMAIN_SUSPENDED together with one of the error wrapper names
                    // counts as suspended. For example, an ms_errors body carrying a
                    // DOMAIN_SUSPENDED error code matches even with no is_domain_suspended field.
                    if (data.Contains("DOMAIN_SUSPENDED") && (data.Contains("ms_errors") || data.Contains("ms_error")))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Util.WriteToLogFile("CheckDomainSuspend:ex:" + ex.StackTrace, true, true, SimpleShareWPF.Helpers.Utilityhelper.LogType.Error);
            }

            return false;
        }

        /// <summary>
        /// Reports success to fetchSession with the cookie carried on the event arguments. The
        /// response body itself is not passed on.
        /// </summary>
        private void Trans_Fetch(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;

            fetchSession(false, args.cookie.ToString());
        }

        /// <summary>
        /// Successful SSO profile call. The raw response body goes to LoggedIn_SSO unparsed, with
        /// an empty error code, and the listener interprets it.
        /// </summary>
        private void Trans_LoginSSO(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;

            LoggedIn_SSO(false, responseData, string.Empty);
        }

        /// <summary>
        /// Passes the raw plan response to getCurrentPlanimage with error false. Parsing is left to
        /// the listener.
        /// </summary>
        private void Trans_GetPlan(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;

            getCurrentPlanimage(false, responseData);
        }

        private void Trans_GetSignUpUrl(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;

            getSignUpURL(false, responseData, string.Empty);
        }

        /// <summary>
        /// Domain lookup arrives here on success and on failure, and getDomainURL is always raised
        /// with error false. The two cases can only be told apart from the body.
        /// </summary>
        private void Trans_GetDomain(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;

            getDomainURL(false, responseData, string.Empty);
        }

        /// <summary>
        /// Used for all three forgot-password steps. The listener gets the raw body with error
        /// false.
        /// </summary>
        private void Trans_ForgotPassword(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;

            ForgotPassword(false, responseData);
        }

        /// <summary>
        /// Passes along the current BeforeImplicitLogin, which holds the last request data
        /// EncodeTransaction stored there. If other requests were encoded after this delete, that
        /// data belongs to them, not to this one.
        /// </summary>
        private void Trans_DeleteFile(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;

            DeleteFile(false, responseData, BeforeImplicitLogin);
        }

        /// <summary>
        /// Same replay-data rule as the delete handler: the object passed is whatever was most
        /// recently stored, not necessarily this rename.
        /// </summary>
        private void Trans_RenameFile(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;

            RenameFile(false, responseData, BeforeImplicitLogin);
        }

        /// <summary>
        /// The file ID is taken from the request data stored on the transaction and passed next to
        /// the response. This lets the listener tie the reply to a file.
        /// </summary>
        private void Trans_UpdateTags(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;
            string ID = ((UpdateTags)args.currentTransaction.transData).fileID;
            UpdateTags(false, responseData, ID, BeforeImplicitLogin);
        }

        /// <summary>
        /// History, configuration, status and invitation-list successes are all passed through as
        /// raw text with error false.
        /// </summary>
        private void Trans_GetHistory(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;
            GetHistory(false, responseData);
        }

        private void Trans_GetConfiguration(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;
            GetConfiguration(false, responseData);
        }

        private void Trans_GetCurrentStatus(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;

            GetCurrentStatus(false, responseData);
        }

        private void Trans_GetInvitationList(TransactionEventArgs args)
        {
            string responseData = args.currentTransaction.transactionResponseData;

            GetInvitationList(false, responseData);
        }

        /// <summary>
        /// On a successful login, stores the session cookie and user profile in the app config,
        /// persists them, and chains a post-login request. When the body does not convert to a
        /// login response, it reports failure through ClearData_LoginFailed, which wipes the stored
        /// account.
        /// </summary>
        private void Trans_Login(TransactionEventArgs args)
        {
            var eventArgs = new SimpleShareWPF.Notification.LoginEventArgs();

            if (!args.currentTransaction.IsError)
            {
                // A null conversion result means the body is not a login success, and control
                // moves to the error parsing in the else branch.
                LoginResponse loginResponse = JSONReader.ConvertJSONToObject<LoginResponse>(args.currentTransaction.transactionResponseData);
                if (loginResponse != null)
                {
                    LoginData data = (LoginData)args.currentTransaction.transData;

                    // Only an explicit login resets the implicit-login attempt counter. Implicit
                    // logins keep counting, so repeated failures reach the limit checked in
                    // ImplicitLogin.
                    if (data.implicitLogin)
                    {
                        Util.WriteToLogFile("Debug ImplicitLogin Login Respose = " + args.currentTransaction.transactionResponseData, Const.ENABLEDEBUGLOGS, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);
                    }
                    else
                    {
                        ImplicitLogin_Count = 0;
                    }

                    var appConfig = Config.GetInstance();
                    // This is the cookie later Prepare methods trim to the part after its last
                    // '='. The upload methods append it whole to their URL.
                    appConfig.SessionCookie = args.cookie;
                    appConfig.Email = loginResponse.ms_response.user.email;
                    // The display name goes through a helper that handles special characters
                    // before it is saved. The email, photo and history link are stored as
                    // received.
                    appConfig.UserName = Util.GetSpecialCharactersFromString(loginResponse.ms_response.user.name);
                    appConfig.ProfilePic = loginResponse.ms_response.user.photo;
                    // Convert.ToInt32 throws on an ID that is not numeric text, and no handler in
                    // this class catches it on this path.
                    appConfig.ID = Convert.ToInt32(loginResponse.ms_response.user.id);
                    appConfig.IsFirstLogin = loginResponse.ms_response.user.is_first_login;
                    appConfig.HistoryURL = loginResponse.ms_response.user.simple_share_link;
                    // Every field is set before the post-login request is encoded, because
                    // PreparePostLoginRequest reads the cookie and ServerURL back from this same
                    // config instance.
                    appConfig.Store();
                    PostLoginData _postLoginData = new PostLoginData();
                    _postLoginData.transactionType = TransactionType.ETransPostLogin;

                    // The implicit flag is copied onto the post-login data so Trans_PostLogin
                    // resumes the pending work instead of raising LoggedIn. The automatic-login
                    // success is also tracked here.
                    if (data.implicitLogin)
                    {
                        _postLoginData.implicitLogin = true;
                        TrackingHelper.TrackEvent(Const.LOGIN, Const.LOGIN, Const.SUCCESS + "---" + Const.AUTOMATICALLY, null, false);
                        Util.WriteToLogFile("Debug ImplicitLogin Start Post Login", Const.ENABLEDEBUGLOGS, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);
                    }


                    this.EncodeTransaction(_postLoginData);

                }
                else
                {
                    ErrorResponse errorResponse = JSONReader.ConvertJSONToObject<ErrorResponse>(args.currentTransaction.transactionResponseData);
                    // When the error body also fails to convert, a fixed message and an empty code
                    // are used. Otherwise the server's own message and error code go to the
                    // listener.
                    ClearData_LoginFailed(errorResponse != null ? errorResponse.ms_errors.error.message : "Login failed. Please check User Name or Password", errorResponse != null ? errorResponse.ms_errors.error.error_code : "");

                    Util.WriteToLogFile("Debug ImplicitLogin Trans_Login response = " + args.currentTransaction.transactionResponseData, true, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);
                }
            }
            else
            {
                ClearData_LoginFailed("Login failed. Please check User Name or Password", "");
            }
        }

        /// <summary>
        /// Final step of both login paths. An explicit login ends by raising LoggedIn with error
        /// false and no message. An implicit one resumes what triggered it. The current capture is
        /// uploaded again when BeforeImplicitLogin is null, which is how OnImageUploaded leaves it
        /// after a 401 or 403. Otherwise the stored request data is encoded again.
        /// </summary>
        private void Trans_PostLogin(TransactionEventArgs args)
        {
            PostLoginData data = (PostLoginData)args.currentTransaction.transData;

            if (data.implicitLogin)
            {
                Util.WriteToLogFile("Done Post Login", Const.ENABLEDEBUGLOGS, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);
            }
            if (!data.implicitLogin)
            {
                LoggedIn(false, Const.EMPTY, Const.EMPTY);
            }
            else if (BeforeImplicitLogin == null)
            {
                if (data.implicitLogin)
                {
                    Util.WriteToLogFile("Again Start Upload", Const.ENABLEDEBUGLOGS, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);
                }

                // This parameterless upload reads the shared current-file path, so it repeats the
                // last capture upload and not an upload started with an explicit path.
                UploadImage();
            }
            else
            {
                // Encoding again builds a new Transaction with a fresh ID from the same data
                // object. For most types it also stores that object in BeforeImplicitLogin again.
                this.EncodeTransaction(BeforeImplicitLogin);
            }
        }

        /// <summary>
        /// Handles the update-check reply. It announces a download, resets the upgrade folder, and
        /// when a newer version is reported downloads the file asynchronously; the result is
        /// reported later through CheckForUpdated. A body that is not an update response is
        /// reported as no update, and exceptions are reported with the error flag set.
        /// </summary>
        private void Trans_CheckForUpdate(TransactionEventArgs args)
        {
            try
            {
                string responseData = args.currentTransaction.transactionResponseData;

                CheckForUpdateResponse checkForUpdateResponse = JSONReader.ConvertJSONToObject<CheckForUpdateResponse>(args.currentTransaction.transactionResponseData);

                if (checkForUpdateResponse != null)
                {
                    var appConfig = Config.GetInstance();
                    // A non-empty download URL raises a downloading status before any folder work,
                    // even if the check later reports that no newer version exists.
                    if (checkForUpdateResponse.ms_response.version.url.Length > 0)
                    {
                        CheckForUpdated(Const.EMPTY, Const.EMPTY, Const.StatDownloading, false, Const.EMPTY, "false", Const.EMPTY);
                    }
                    // The upgrade folder and its contents are deleted and recreated on every
                    // converted response, even when no newer version is reported. Any earlier
                    // download is gone afterwards.
                    if (Directory.Exists(Const.Path_Upgrade))
                    {
                        Directory.Delete(Const.Path_Upgrade, true);
                    }
                    if (!Directory.Exists(Const.Path_Upgrade))
                    {
                        Directory.CreateDirectory(Const.Path_Upgrade);
                    }
                    // The file name is the text after the last '/' of the URL. For example,
                    // .../files/installer.msi gives installer.msi. With no '/', LastIndexOf
                    // returns -1, the start index becomes 0, and the whole URL is used.
                    string fileName = checkForUpdateResponse.ms_response.version.url.Substring(checkForUpdateResponse.ms_response.version.url.LastIndexOf("/") + 1);
                    string filepath = Path.Combine(Const.Path_Upgrade, fileName);
                    // Only the exact lowercase string "true" starts a download. Any other value,
                    // including "True", is reported as no update.
                    if (checkForUpdateResponse.ms_response.version.greater_version_found.Equals("true"))
                    {
                        // The download runs asynchronously. The completion handler fires after
                        // this method has returned and raises CheckForUpdated with the found flag,
                        // the local path, the app version, the force_update value and the crc
                        // field from the response.
                        WebClient webClient = new WebClient();
                        Uri data = new Uri(checkForUpdateResponse.ms_response.version.url, UriKind.RelativeOrAbsolute);
                        webClient.DownloadFileCompleted += (sender, values) =>
                        {
                            // A completed download with no error reports the saved file. Any
                            // download error is reported with error true and no message.
                            if (values.Error == null)
                            {
                                CheckForUpdated(checkForUpdateResponse.ms_response.version.greater_version_found, filepath, checkForUpdateResponse.ms_response.version.app_version,
                            false, Const.EMPTY, checkForUpdateResponse.ms_response.version.force_update, checkForUpdateResponse.ms_response.version.crc);
                            }
                            else
                            {
                                CheckForUpdated(Const.EMPTY, Const.EMPTY, Const.EMPTY, true, Const.EMPTY, "false", Const.EMPTY);
                            }
                        };
                        // The proxy is assigned before DownloadFileAsync starts, so the download
                        // goes through the proxy from the user's settings.
                        webClient.Proxy = Util.GetProxyFromSettings();
                        webClient.DownloadFileAsync(data, filepath);
                    }
                    else
                    {
                        CheckForUpdated(Const.EMPTY, Const.EMPTY, Const.EMPTY, false, Const.EMPTY, "false", Const.EMPTY);
                    }
                }
                else
                {
                    // A body that does not convert to an update response is reported as no update,
                    // with error false, rather than as a failure.
                    ErrorResponse errorResponse = JSONReader.ConvertJSONToObject<ErrorResponse>(args.currentTransaction.transactionResponseData);

                    CheckForUpdated(Const.EMPTY, Const.EMPTY, Const.EMPTY, false, Const.EMPTY, "false", Const.EMPTY);
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, folder handling or starting the download lands here
                // and is reported with error true and the exception text. It is also logged.
                CheckForUpdated(Const.EMPTY, Const.EMPTY, Const.EMPTY, true, ex.Message, "false", Const.EMPTY);
                Util.WriteToLogFile("OnTransactionStateChanged ex=" + ex.Message + ex.StackTrace, true, true, SimpleShareWPF.Helpers.Utilityhelper.LogType.Error);

            }
        }

        /// <summary>
        /// Raises SignUp with the message, success type and domain suggestions from a success body.
        /// A body that converts to an error response is reported with error true and the server
        /// message. If neither converts, reading ms_errors on null throws, and the catch reports
        /// error true with empty text.
        /// </summary>
        private void Trans_SignUp(TransactionEventArgs args)
        {
            try
            {
                SignUPResponse obj = JSONReader.ConvertJSONToObject<SignUPResponse>(args.currentTransaction.transactionResponseData);
                if (obj != null)
                {
                    SignUp(obj.ms_response.message, obj.ms_response.success_type, false, Const.EMPTY, obj.ms_response.domain_suggestions);
                }
                else
                {
                    ErrorResponse obj1 = JSONReader.ConvertJSONToObject<ErrorResponse>(args.currentTransaction.transactionResponseData);
                    SignUp(Const.EMPTY, Const.EMPTY, true, obj1.ms_errors.error.message, Const.EMPTY);
                }
            }
            catch
            {
                SignUp(Const.EMPTY, Const.EMPTY, true, Const.EMPTY, Const.EMPTY);
            }
        }

        /// <summary>
        /// Same pattern as sign-up. The success message or the server error message is raised, and
        /// any exception, including a body that fits neither shape, becomes error true with an
        /// empty message.
        /// </summary>
        private void Trans_SetPassword(TransactionEventArgs args)
        {
            try
            {
                SetPasswordResponse obj = JSONReader.ConvertJSONToObject<SetPasswordResponse>(args.currentTransaction.transactionResponseData);
                if (obj != null)
                {
                    SetPassword(false, obj.ms_response.success.message);
                }
                else
                {
                    ErrorResponse obj1 = JSONReader.ConvertJSONToObject<ErrorResponse>(args.currentTransaction.transactionResponseData);
                    SetPassword(true, obj1.ms_errors.error.message);
                }
            }
            catch
            {
                SetPassword(true, "");
            }
        }

        /// <summary>
        /// Same success, error and catch pattern as the password change, reported through
        /// InvitationSend.
        /// </summary>
        private void Trans_SendInvitation(TransactionEventArgs args)
        {
            try
            {
                SendInvitationResponse obj = JSONReader.ConvertJSONToObject<SendInvitationResponse>(args.currentTransaction.transactionResponseData);
                if (obj != null)
                {
                    InvitationSend(false, obj.ms_response.success.message);
                }
                else
                {
                    ErrorResponse obj1 = JSONReader.ConvertJSONToObject<ErrorResponse>(args.currentTransaction.transactionResponseData);
                    InvitationSend(true, obj1.ms_errors.error.message);
                }
            }
            catch
            {
                InvitationSend(true, "");
            }
        }

        /// <summary>
        /// Wipes the stored account after a failed login: session, user ID, email, name, photo,
        /// numeric ID, password, server URL and history link. It then persists the config and
        /// raises LoggedIn. The error flag passed is false, so listeners learn of the failure only
        /// from the message and code. If raising LoggedIn throws, UploadingComplete is tried
        /// instead with the no-network text and code 500, and any failure there is ignored.
        /// </summary>
        private void ClearData_LoginFailed(string message, string error_code)
        {
            // When the config instance is null, nothing is cleared and no event is raised.
            var appConfig = Config.GetInstance();
            if (appConfig != null)
            {
                appConfig.SessionCookie = string.Empty;
                appConfig.UserId = string.Empty;
                appConfig.Email = string.Empty;
                appConfig.UserName = string.Empty;
                appConfig.ProfilePic = string.Empty;
                appConfig.ID = 0;
                appConfig.Password = string.Empty;
                appConfig.ServerURL = string.Empty;
                appConfig.HistoryURL = string.Empty;
                appConfig.Store();

                try
                {
                    LoggedIn(false, message, error_code);
                }
                catch
                {
                    try
                    {
                        if (UploadingComplete != null)
                        {
                            UploadingComplete(Const.EMPTY, Const.No_Network, 500, null);
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Entry point for every request. It wraps the data in a Transaction with a fresh ID,
        /// stores the type as its int value, and lets that type's Prepare method send it. Most
        /// authenticated types also store their data in BeforeImplicitLogin so it can be replayed
        /// after an implicit login. Login, logout, SSO, session fetch, post-login, domain lookup,
        /// sign-up URL and sign-up do not store it. The request has already been handed to the
        /// engine when this returns, and a type with no case, such as ping, is returned without
        /// being sent.
        /// </summary>
        public Transaction EncodeTransaction(SSTransactionData data)
        {
            Transaction newTransaction = new Transaction();

            // Reading newTransactionID has a side effect: each read advances the shared counter.
            newTransaction.transactionID = newTransactionID;
            newTransaction.transactionType = (int)data.transactionType;
            // The data object travels with the transaction. This is how the response handlers read
            // implicitLogin, fileID and similar request fields back.
            newTransaction.transData = data;

            switch (data.transactionType)
            {
                case TransactionType.ETransLogout:
                    // The Prepare methods take the transaction by ref but only set fields on it.
                    // None of them replaces the reference.
                    PrepareLogout((LogoutData)data, ref newTransaction);
                    break;

                case TransactionType.ETransGetDomain:
                    PrepareGetDomainRequest((GetDomainData)data, ref newTransaction);
                    break;

                case TransactionType.ETransGetSignUpUrl:
                    PrepareGetSignUpUrlRequest((GetSignUpData)data, ref newTransaction);
                    break;

                case TransactionType.ETransLogin:
                    PrepareLoginRequest((LoginData)data, ref newTransaction);
                    break;

                case TransactionType.ETransFetchSession:
                    PrepareFetch((FetchData)data, ref newTransaction);
                    break;
                case TransactionType.ETransLoginSSO:
                    PrepareLoginRequestSSO((LoginDataSSO)data, ref newTransaction);
                    break;

                case TransactionType.ETransPostLogin:
                    PreparePostLoginRequest((PostLoginData)data, ref newTransaction);
                    break;

                case TransactionType.ETransCheckForUpdate:
                    // The update check is stored for replay as well. A post-login that follows a
                    // failed update check will therefore send it again.
                    BeforeImplicitLogin = data;
                    PrepareCheckForUpdateRequest((CheckForUpdateData)data, ref newTransaction);
                    break;
                case TransactionType.ETransSignUp:
                    PrepareSignUp((SignUp)data, ref newTransaction);
                    break;
                case TransactionType.ETransSetPassword:
                    BeforeImplicitLogin = data;
                    PrepareSetPassword((SetPassword)data, ref newTransaction);
                    break;
                case TransactionType.ETransInvitationSend:
                    BeforeImplicitLogin = data;
                    PrepareSendInvitations((InvitationsSned)data, ref newTransaction);
                    break;
                case TransactionType.ETransGetInvitationList:
                    BeforeImplicitLogin = data;
                    PrepareGetInvitationList((GetInvitationList)data, ref newTransaction);
                    break;
                case TransactionType.ETransGetInvitationList_TinyTake:
                    BeforeImplicitLogin = data;
                    PrepareGetInvitationList_TinyTake((GetInvitationList)data, ref newTransaction);
                    break;
                case TransactionType.ETransGetCurrentStatus:
                    BeforeImplicitLogin = data;
                    PrepareGetCurrentStatus((GetCurrentStatus)data, ref newTransaction);
                    break;
                case TransactionType.ETransGetConfiguration:
                    BeforeImplicitLogin = data;
                    PrepareGetConfiguration((ConfigurationData)data, ref newTransaction);
                    break;
                case TransactionType.ETransGetHistory:
                    BeforeImplicitLogin = data;
                    PrepareGetHistory((GetHistory)data, ref newTransaction);
                    break;
                case TransactionType.ETransDeleteFile:
                    BeforeImplicitLogin = data;
                    PrepareDeleteFile((DeleteFile)data, ref newTransaction);
                    break;
                case TransactionType.ETransForgotPassword:
                    BeforeImplicitLogin = data;
                    PrepareForgotPassword((ForgotPassword)data, ref newTransaction);
                    break;
                case TransactionType.ETransForgotPassword_Part2:
                    BeforeImplicitLogin = data;
                    PrepareForgotPassword_Part2((ForgotPassword)data, ref newTransaction);
                    break;
                case TransactionType.ETransForgotPassword_Part3:
                    BeforeImplicitLogin = data;
                    PrepareForgotPassword_Part3((ForgotPassword)data, ref newTransaction);
                    break;
                case TransactionType.ETransGetPlan:
                    BeforeImplicitLogin = data;
                    PrepareGetPlan((GetPlanData)data, ref newTransaction);
                    break;
                case TransactionType.ETransRenameFile:
                    BeforeImplicitLogin = data;
                    PrepareRenameFile((RenameFile)data, ref newTransaction);
                    break;
                case TransactionType.ETransUpdateTags:
                    BeforeImplicitLogin = data;
                    PrepareUpdateTags((UpdateTags)data, ref newTransaction);
                    break;
            }

            return newTransaction;
        }

        /// <summary>
        /// Uses the domain and the full cookie string carried in the data, not the stored config.
        /// The cookie is sent whole, without the trimming most other requests apply. The body holds
        /// only a fixed api_key.
        /// </summary>
        private void PrepareLogout(LogoutData logoutData, ref Transaction newTransaction)
        {
            string userName = "SimpleShare";
            Dictionary<string, string> headers = GetDefaultHTTPHeaders();
            string session = logoutData.COOKIE;
            headers.Add("Cookie", session);

            AddFeedMessageHeaders(ref headers);
            string body = "{\"ms_request\":{\"user\":{\"api_key\":\"" + userName +
                           "\"}}}";

            string serverURL = logoutData.domain + "/api/logout.json";

            newTransaction.transactionRequestData = body;
            httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
        }

        /// <summary>
        /// Sends the data's cookie value as a request_token query parameter on a GET, with no
        /// Cookie header. A successful reply goes to Trans_Fetch.
        /// </summary>
        private void PrepareFetch(FetchData loginData, ref Transaction newTransaction)
        {
            Dictionary<string, string> headers = GetDefaultHTTPHeaders();

            AddFeedMessageHeaders(ref headers);
            string serverURL = loginData.domain + "/user/document?request_token=" + loginData.COOKIE;
            httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.GET);
        }

        /// <summary>
        /// Requests the current plan with the session from the stored config. When the config
        /// instance is null, nothing is sent and the caller receives an unsent transaction.
        /// </summary>
        private void PrepareGetPlan(GetPlanData getPlanData, ref Transaction newTransaction)
        {
            var appConfig = Config.GetInstance();
            if (appConfig != null)
            {
                Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                // Only the part of the stored cookie after its last '=' is sent. For example, a
                // stored sid=abc123 is sent as abc123. A value with no '=' is sent whole, because
                // LastIndexOf returns -1 and the start index becomes 0.
                string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                headers.Add("Cookie", sessionID);

                AddFeedMessageHeaders(ref headers);

                string serverURL = appConfig.ServerURL + Const.PlanAPI;
                httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.GET);
            }
        }

        /// <summary>
        /// Authenticated GET for the promotional sign-up link, built the same way as the plan
        /// request but with a fixed path.
        /// </summary>
        private void PrepareGetSignUpUrlRequest(GetSignUpData getSignUpData, ref Transaction newTransaction)
        {
            var appConfig = Config.GetInstance();
            if (appConfig != null)
            {
                Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                headers.Add("Cookie", sessionID);

                AddFeedMessageHeaders(ref headers);

                string serverURL = appConfig.ServerURL + "/api/tinytake/link/promotional_link.json";
                httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.GET);
            }
        }

        /// <summary>
        /// Unauthenticated POST of the user's email to a fixed base URL constant rather than the
        /// stored server URL. Only the default User-Agent header is sent, with no content headers.
        /// </summary>
        private void PrepareGetDomainRequest(GetDomainData getDomainData, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                //api_key
                string apiKey = SimpleShareWPF.Constant.Constant.API_KEY;
                string body =
               "{\"ms_request\":{\"user\":{\"email\":\"" + getDomainData.userName + "\" }}}";

                string serverURL = SimpleShareWPF.Constant.Constant.TinyTake_URL + "/api/domain/signup/available_domain_for_email.json";
                newTransaction.transactionRequestData = body;
                Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
            }
        }

        /// <summary>
        /// Third forgot-password step: posts both the email and the chosen domain URL to the second
        /// base URL constant. Like the other two steps, it sends no cookie.
        /// </summary>
        private void PrepareForgotPassword_Part3(ForgotPassword forgotPassword, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();
                if (appConfig != null)
                {
                    //api_key
                    string apiKey = SimpleShareWPF.Constant.Constant.API_KEY;
                    string body =
                   "{\"ms_request\":{\"user\":{\"email\":\"" + forgotPassword.email + "\",\"domain_url\":\"" + forgotPassword.domain_url + "\" }}}";

                    string serverURL = SimpleShareWPF.Constant.Constant.FenroDorDomain_URL + "/api/forgot_password_tiny_take.json";
                    newTransaction.transactionRequestData = body;
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
                }
            }
        }

        /// <summary>
        /// Second forgot-password step: the same endpoint path and body shape as the first step,
        /// but posted to the second base URL constant.
        /// </summary>
        private void PrepareForgotPassword_Part2(ForgotPassword forgotPassword, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();
                if (appConfig != null)
                {
                    //api_key
                    string apiKey = SimpleShareWPF.Constant.Constant.API_KEY;
                    string body =
                   "{\"ms_request\":{\"user\":{\"email\":\"" + forgotPassword.email + "\"}}}";
                    string serverURL = SimpleShareWPF.Constant.Constant.FenroDorDomain_URL + "/api/forgot_password_tiny_take.json";
                    newTransaction.transactionRequestData = body;
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
                }
            }
        }

        /// <summary>
        /// First forgot-password step: posts the email alone to the same base URL constant used for
        /// domain lookup and sign-up.
        /// </summary>
        private void PrepareForgotPassword(ForgotPassword forgotPassword, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();
                if (appConfig != null)
                {
                    //api_key
                    string apiKey = SimpleShareWPF.Constant.Constant.API_KEY;
                    string body =
                   "{\"ms_request\":{\"user\":{\"email\":\"" + forgotPassword.email + "\"}}}";

                    string serverURL = SimpleShareWPF.Constant.Constant.TinyTake_URL + "/api/forgot_password_tiny_take.json";
                    newTransaction.transactionRequestData = body;
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
                }
            }
        }


        /// <summary>
        /// Deletes a file by its id with an HTTP DELETE to /api/files/{id}.json under the stored
        /// server URL. For example, id 42 targets /api/files/42.json. No body is set.
        /// </summary>
        private void PrepareDeleteFile(DeleteFile deleteFile, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                if (appConfig != null)
                {
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                    headers.Add("Cookie", sessionID);

                    AddFeedMessageHeaders(ref headers);

                    string serverURL = appConfig.ServerURL + "/api/files/" + deleteFile.id + ".json";
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.DELETE);
                }
            }
        }

        /// <summary>
        /// Renames a file with a PUT to the same per-file URL the delete uses. The body carries the
        /// new name and a fixed api_key.
        /// </summary>
        private void PrepareRenameFile(RenameFile data, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();
                if (appConfig != null)
                {
                    string userName = "SimpleShare";
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                    headers.Add("Cookie", sessionID);

                    AddFeedMessageHeaders(ref headers);

                    string body = "{\"ms_request\":{\"file\":{\"name\":\"" + data.newFileName + "\",\"api_key\":\"" + userName + "\"}}}";
                    string serverURL = appConfig.ServerURL + "/api/files/" + data.fileID + ".json";
                    newTransaction.transactionRequestData = body;
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.PUT);
                }
            }


        }

        /// <summary>
        /// Requests one page of at most 50 files from a fixed folder. The filter, ordering field,
        /// direction and page number come from the data.
        /// </summary>
        private void PrepareGetHistory(GetHistory getHistory, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                if (appConfig != null)
                {
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                    headers.Add("Cookie", sessionID);

                    AddFeedMessageHeaders(ref headers);

                    // The page number comes from the view field. For example, a type of x, an
                    // orderType of name, an order of asc and a view of 2 give
                    // filter=x&order_by=name&order=asc&page=2&limit=50.
                    string serverURL = appConfig.ServerURL + "/api/folders/TINYTAKE/files.json?list_view=1&filter=" + getHistory.type + "&order_by=" + getHistory.orderType + "&order=" + getHistory.order + "&page=" + getHistory.view.ToString() + "&limit=50";
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.GET);
                }
            }
        }

        /// <summary>
        /// Authenticated GET for the server configuration. Apart from the type, the data object
        /// contributes nothing to the request.
        /// </summary>
        private void PrepareGetConfiguration(ConfigurationData getCurrentStatus, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                if (appConfig != null)
                {
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                    headers.Add("Cookie", sessionID);

                    AddFeedMessageHeaders(ref headers);

                    string serverURL = appConfig.ServerURL + "/api/configuration/get_configuration.json";
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.GET);
                }
            }
        }

        /// <summary>
        /// Authenticated GET whose reply is raised through GetCurrentStatus.
        /// </summary>
        private void PrepareGetCurrentStatus(GetCurrentStatus getCurrentStatus, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                if (appConfig != null)
                {
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                    headers.Add("Cookie", sessionID);

                    AddFeedMessageHeaders(ref headers);

                    string serverURL = appConfig.ServerURL + "/api/users/promote_tinytake.json";
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.GET);
                }
            }
        }

        /// <summary>
        /// Builds the same GET to the same endpoint as PrepareGetInvitationList. The two differ
        /// only in transaction type, and both types are routed to Trans_GetInvitationList.
        /// </summary>
        private void PrepareGetInvitationList_TinyTake(GetInvitationList getInvitationList, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                if (appConfig != null)
                {
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                    headers.Add("Cookie", sessionID);

                    AddFeedMessageHeaders(ref headers);

                    string serverURL = appConfig.ServerURL + "/api/users/get_invitation_status.json";
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.GET);
                }
            }
        }

        private void PrepareGetInvitationList(GetInvitationList getInvitationList, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                if (appConfig != null)
                {
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                    headers.Add("Cookie", sessionID);

                    AddFeedMessageHeaders(ref headers);

                    string serverURL = appConfig.ServerURL + "/api/users/get_invitation_status.json";
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.GET);
                }
            }
        }

        /// <summary>
        /// Saves a file's tags with a POST under the v2 files path. The tags travel as one string
        /// inside the JSON body.
        /// </summary>
        private void PrepareUpdateTags(UpdateTags data, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                if (appConfig != null)
                {
                    string userName = "SimpleShare";
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                    headers.Add("Cookie", sessionID);

                    AddFeedMessageHeaders(ref headers);

                    // A null value becomes an empty string on the request object itself. The
                    // transData attached to the transaction, which the response handler reads
                    // back, therefore also holds empty text rather than null.
                    if (String.IsNullOrEmpty(data.tags))
                    {
                        data.tags = "";
                    }

                    string body = "{\"ms_request\":{\"tags\":\"" + data.tags + "\",\"api_key\":\"" + userName + "\"}}";
                    string serverURL = appConfig.ServerURL + "/api/v2/files/" + data.fileID + "/save_tags.json";
                    newTransaction.transactionRequestData = body;
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
                }
            }
        }

        /// <summary>
        /// Sends invitations with a POST to the users endpoint.
        /// </summary>
        private void PrepareSendInvitations(InvitationsSned invitationsSned, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                if (appConfig != null)
                {
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                    headers.Add("Cookie", sessionID);

                    AddFeedMessageHeaders(ref headers);

                    // The emails text is inserted unquoted between the array brackets, so the
                    // caller must supply the items already quoted and comma-separated. For
                    // example, "a@x","b@y" produces [ "a@x","b@y" ].
                    string body = "{\"ms_request\":{\"user\":{\"email\": {\"ids\" : [" + invitationsSned.emails + "] }}}}";

                    string serverURL = appConfig.ServerURL + "/api/users.json";
                    newTransaction.transactionRequestData = body;
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
                }
            }
        }

        /// <summary>
        /// Changes the password. The session comes from the data rather than the config, and the
        /// request goes to the data's DomailURL. The cookie is still trimmed after its last '='.
        /// </summary>
        private void PrepareSetPassword(SetPassword data, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();
                if (appConfig != null)
                {
                    string userName = "SimpleShare";
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    string sessionID = data.sessionID.Substring(data.sessionID.LastIndexOf("=") + 1);
                    headers.Add("Cookie", sessionID);

                    AddFeedMessageHeaders(ref headers);

                    // The value from password becomes old_password and the value from
                    // confirmpassword becomes new_password. Both pass through AESCrypto.EncodeTo64
                    // first.
                    string oldPassword = AESCrypto.EncodeTo64(data.password);
                    string newPassword = AESCrypto.EncodeTo64(data.confirmpassword);
                    string body = "{\"ms_request\":{\"user\":{\"new_password\":\"" + newPassword +
                                  "\",\"old_password\":\"" + oldPassword + "\",\"api_key\":\"" + userName
                                   + "\"}}}";

                    string serverURL = data.DomailURL + "/api/users/change_password.json";

                    newTransaction.transactionRequestData = body;
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.PUT);
                }
            }
        }

        /// <summary>
        /// Unauthenticated sign-up POST to a fixed base URL with email, name and requested domain.
        /// It sends only the User-Agent header.
        /// </summary>
        private void PrepareSignUp(SignUp signUP, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();
                if (appConfig != null)
                {
                    string userName = Const.API_KEY;
                    string body = "{\"ms_request\":{\"email\":\"" + signUP.email + "\",\"api_key\":\"" + userName +
                                  "\",\"name\":\"" + signUP.name + "\",\"tt_domain_url\":\"" + signUP.domain +
                                  "\"}}";

                    string serverURL = Const.TinyTake_URL + "/api/domain/signup.json";
                    newTransaction.transactionRequestData = body;
                    Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                    httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
                }
            }
        }

        /// <summary>
        /// Builds the update-check POST from the data and the stored account. The body reports the
        /// app type, app version, OS version, email, server URL and MAC address, and
        /// product_version is always sent empty. A successful reply is handled by
        /// Trans_CheckForUpdate.
        /// </summary>
        private void PrepareCheckForUpdateRequest(CheckForUpdateData data, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                string userName = appConfig.UserName;
                string session = appConfig.SessionCookie;

                string eMail = appConfig.Email;
                string UrlName = appConfig.ServerURL;
                string OSVersion = Environment.OSVersion.ToString();
                Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                headers.Add("Cookie", sessionID);
                AddFeedMessageHeaders(ref headers);

                string body = "{\"ms_request\":{\"check_for_upgrade\":{\"app_type\":\"" + Const.AppName_ShortForm + "\",\"app_version\":\"" + data.VersionNumber +
                    "\",\"os_version\":\"" + Environment.OSVersion.ToString() + "\",\"product_version\":\"" + "\",\"email_id\":\"" + eMail + "\",\"domain_url\":\"" + UrlName + "\",\"mac_id\":\"" + data.MACAddress + "\"}}}";


                newTransaction.transactionRequestData = body;

                string serverURL = appConfig.ServerURL + "/api/version/check_silent_upgrade.json";

                httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
            }
        }

        /// <summary>
        /// POST with no body, because transactionRequestData is left unset. Its reply reaches
        /// Trans_PostLogin, which finishes the login.
        /// </summary>
        private void PreparePostLoginRequest(PostLoginData data, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                headers.Add("Cookie", sessionID);

                AddFeedMessageHeaders(ref headers);

                string serverURL = appConfig.ServerURL + "/api/post_login.json";

                if (data.implicitLogin)
                {
                    Util.WriteToLogFile("Debug ImplicitLogin Post Login Request" + serverURL, Const.ENABLEDEBUGLOGS, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);
                }

                httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
            }
        }

        /// <summary>
        /// Posts to the same post-login endpoint, with the trimmed cookie and no body.
        /// </summary>
        private void PreparePingRequest(SSTransactionData data, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();

                Dictionary<string, string> headers = GetDefaultHTTPHeaders();
                string sessionID = appConfig.SessionCookie.Substring(appConfig.SessionCookie.LastIndexOf("=") + 1);
                headers.Add("Cookie", sessionID);

                AddFeedMessageHeaders(ref headers);

                string serverURL = appConfig.ServerURL + "/api/post_login.json";
                httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
            }
        }

        /// <summary>
        /// Fetches the current user profile against the stored server URL. The cookie comes from
        /// the data and is sent whole.
        /// </summary>
        private void PrepareLoginRequestSSO(LoginDataSSO data, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                var appConfig = Config.GetInstance();
                Dictionary<string, string> headers = GetDefaultHTTPHeaders();

                string sessionID = data.COOKIE;
                headers.Add("Cookie", sessionID);

                AddFeedMessageHeaders(ref headers);

                string serverURL = appConfig.ServerURL + "/api/v2/me.json";
                httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.GET);
            }
        }

        /// <summary>
        /// Builds the login body from the password passed through AESCrypto.Encrypt, the user name
        /// and a fixed api_key. It posts to the domain in the data rather than the stored URL, so a
        /// login can target a server that is not yet saved.
        /// </summary>
        private void PrepareLoginRequest(LoginData data, ref Transaction newTransaction)
        {
            if (newTransaction != null)
            {
                string body = "{\"ms_request\":{\"user\":{\"password\":\"" + AESCrypto.Encrypt(data.password) + "\",\"username\":\"" + data.userName +
                              "\",\"api_key\":\"SimpleShare\"}}}";
                newTransaction.transactionRequestData = body;
                Dictionary<string, string> headers = GetDefaultHTTPHeaders();

                AddFeedMessageHeaders(ref headers);

                string serverURL = data.domain + "/api/login.json";
                if (data.implicitLogin)
                {
                    Util.WriteToLogFile("Debug ImplicitLogin Login Request serverURL = " + serverURL, Const.ENABLEDEBUGLOGS, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);
                }
                httpEngine.ProcessTransaction(serverURL, headers, newTransaction, Const.POST);
            }
        }

        /// <summary>
        /// Returns a new dictionary on each call. Each request can then add its own Cookie and
        /// content headers without affecting other requests.
        /// </summary>
        public static Dictionary<string, string> GetDefaultHTTPHeaders()
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("User-Agent", "Profile/MIDP-2.0 Configuration/CLDC-1.0");
            return headers;
        }

        /// <summary>
        /// Dictionary.Add throws when a key already exists. Call this at most once per dictionary,
        /// and only when Content-Type and Accept have not been added.
        /// </summary>
        public static void AddFeedMessageHeaders(ref Dictionary<string, string> headers)
        {
            string str = string.Empty;
            headers.Add("Content-Type", "application/x-www-form-urlencoded");
            headers.Add("Accept", "text/*");
        }
        #endregion

        /// <summary>
        /// Re-authenticates after a failed request or upload. Below the attempt limit, a non-SSO
        /// account sends a new login built from the stored user ID, password and server URL,
        /// flagged as implicit. An SSO account has its session cleared and is reported through the
        /// error event instead. Once the limit is reached, the session and profile are cleared and
        /// LoggedIn reports Unauthorized. Every exception is logged and swallowed.
        /// </summary>
        public void ImplicitLogin()
        {
            try
            {
                Util.WriteToLogFile("Debug Error Start  ImplicitLogin Count = " + ImplicitLogin_Count.ToString(), Const.ENABLEDEBUGLOGS, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);
                // The counter is compared before it is incremented. With a limit of N, calls made
                // while the count is 0 through N-1 send a login, and the next call gives up.
                if (ImplicitLogin_Count < Const.NO_Implicit_Attemp)
                {
                    var appConfig = Config.GetInstance();
                    if (!appConfig.SSOLogin)
                    {
                        var url = appConfig.ServerURL;
                        // When the server URL contains any of a fixed set of host names, the
                        // stored URL is cleared and persisted and no login is sent. The counter is
                        // not incremented on this path.
                        if (url.Length > 0 && (url.ToLower().Contains("gmail.fenrodor.com") ||
                            url.ToLower().Contains("yahoo.fenrodor.com")
                            || url.ToLower().Contains("hotmalil.fenrodor.com") || url.ToLower().Contains("rediff.fenrodor.com")
                            || url.ToLower().Contains("live.fenrodor.com")
                            || url.ToLower().Contains("msn.fenrodor.com")))
                        {
                            appConfig.ServerURL = string.Empty;
                            appConfig.Store();

                            return;
                        }
                        LoginData loginData = new LoginData();

                        loginData.userName = appConfig.UserId;
                        loginData.password = appConfig.Password;
                        loginData.domain = appConfig.ServerURL;
                        loginData.implicitLogin = true;
                        loginData.transactionType = TransactionType.ETransLogin;
                        // The login reply comes back through Trans_Login. Because implicitLogin is
                        // true, Trans_Login leaves the counter alone and chains an implicit
                        // post-login.
                        this.EncodeTransaction(loginData);

                        // The counter is raised only when a login was actually encoded. It returns
                        // to 0 after an explicit login or a successful upload.
                        ImplicitLogin_Count++;
                    }
                    else
                    {
                        // An SSO account is not logged in again. The cookie is cleared and
                        // persisted, and listeners of the static error event receive "Login".
                        // UploadingComplete is then raised with code 40301, but only when error
                        // has a subscriber.
                        appConfig.SessionCookie = string.Empty;
                        appConfig.Store();

                        if (error != null)
                        {
                            error("Login");
                            if (UploadingComplete != null)
                            {
                                UploadingComplete(Const.EMPTY, "Login", 40301, null);
                            }

                        }
                    }
                }
                else
                {
                    // Attempt limit reached. The counter is not reset here, so every later call
                    // also lands in this branch until an explicit login or a successful upload
                    // resets it.
                    Util.WriteToLogFile("Debug ImplicitLogin Fail ImplicitLogin Count = " + ImplicitLogin_Count.ToString(), Const.ENABLEDEBUGLOGS, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);

                    var appConfig = Config.GetInstance();
                    if (appConfig != null)
                    {
                        // Clears the session and profile but keeps UserId, Password and ServerURL,
                        // unlike ClearData_LoginFailed. A later login can still use those stored
                        // values.
                        appConfig.SessionCookie = string.Empty;
                        appConfig.UserName = string.Empty;
                        appConfig.ProfilePic = string.Empty;
                        appConfig.ID = 0;
                        appConfig.HistoryURL = string.Empty;
                        appConfig.Store();
                    }
                    try
                    {
                        if (LoggedIn != null)
                        {
                            // The error flag is true here, unlike the failed-credentials path in
                            // ClearData_LoginFailed. A throwing listener is logged without
                            // affecting the stored state.
                            LoggedIn(true, Const.Unauthorized, Const.EMPTY);
                        }
                    }
                    catch (Exception E1)
                    {
                        Util.WriteToLogFile("ImplicitLogin " + E1.Message, true, true, SimpleShareWPF.Helpers.Utilityhelper.LogType.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                Util.WriteToLogFile("ImplicitLogin " + ex.Message, true, true, SimpleShareWPF.Helpers.Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Uploads a thumbnail preview of the current capture for an existing media id. The image
        /// dimensions are read from the shared current-file path. Without a session,
        /// UploadingComplete reports the login-required text with code 0. Any exception is
        /// swallowed and no event is raised.
        /// </summary>
        public void UploadImage(string id)
        {
            try
            {
                var appConfig = Config.GetInstance();
                if (appConfig.SessionCookie.Length > 0)
                {
                    int innerID = Convert.ToInt32(id);
                    // The numeric id is put into the URL as uppercase hexadecimal. For example,
                    // "255" becomes FF and "4096" becomes 1000. Text that is not numeric throws,
                    // and the catch swallows the exception.
                    string idString = innerID.ToString("X");
                    int pHeight = 0;
                    int pWidth = 0;
                    Util.GetImageHeightWidth(Const.Path_CurrentFile, out pHeight, out pWidth);

                    string fileName = Const.Path_CurrentFile;
                    // The name is taken after the last backslash and the extension after the last
                    // dot. For C:\shots\a.png the name is a.png and the content type becomes
                    // image/png. A name without a dot gives the whole name as the extension.
                    string fileNameSplit = fileName.Substring(fileName.LastIndexOf("\\") + 1);
                    string extension = fileNameSplit.Substring(fileNameSplit.LastIndexOf(".") + 1);
                    string completeUrl = appConfig.ServerURL + "/media/" + idString + "?sub_type=thumbnail_preview&type=attachment&width=" +
                                         pWidth.ToString()
                                         + "&height=" + pHeight.ToString() + "&felix_id=" +
                                         appConfig.ID.ToString() + "&";

                    // The stored cookie is appended after the trailing '&' exactly as stored, so
                    // it becomes the last query parameter. For sid=abc123 the URL ends
                    // &felix_id=7&sid=abc123 when the user ID is 7.
                    completeUrl = string.Concat(completeUrl, appConfig.SessionCookie);


                    string contentType = "image/" + extension;

                    imageUploader.UploadImage(completeUrl, fileNameSplit, fileName, contentType);
                }
                else
                {
                    UploadingComplete(Const.EMPTY, Const.Login_FenroDor_Account, 0, null);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Same thumbnail-preview upload as the single-argument overload, but for a caller-given
        /// file path instead of the shared current file.
        /// </summary>
        public void UploadImage(string fileId, string filePath)
        {
            try
            {
                var appConfig = Config.GetInstance();
                if (appConfig.SessionCookie.Length > 0)
                {
                    int innerID = Convert.ToInt32(fileId);
                    string idString = innerID.ToString("X");
                    int pHeight = 0;
                    int pWidth = 0;
                    Util.GetImageHeightWidth(filePath, out pHeight, out pWidth);

                    string fileName = Path.GetFileName(filePath);
                    // Here fileNameSplit holds the extension, not a name. For report.jpeg it is
                    // jpeg, which gives the content type image/jpeg.
                    string fileNameSplit = fileName.Substring(fileName.LastIndexOf(".") + 1);
                    string completeUrl = appConfig.ServerURL + "/media/" + idString + "?sub_type=thumbnail_preview&type=attachment&width=" +
                                         pWidth.ToString()
                                         + "&height=" + pHeight.ToString() + "&felix_id=" +
                                         appConfig.ID.ToString() + "&";

                    completeUrl = string.Concat(completeUrl, appConfig.SessionCookie);


                    string contentType = "image/" + fileNameSplit;

                    imageUploader.UploadImage(completeUrl, fileName, filePath, contentType);
                }
                else
                {
                    UploadingComplete(Const.EMPTY, Const.Login_FenroDor_Account, 0, null);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Starts a new upload of the shared current file to the file-upload endpoint.
        /// Trans_PostLogin calls this overload to retry an upload after an implicit login. When the
        /// current path is null, nothing happens and no event is raised.
        /// </summary>
        public void UploadImage()
        {
            try
            {
                if (Const.Path_CurrentFile != null)
                {
                    var appConfig = Config.GetInstance();
                    if (appConfig.SessionCookie.Length > 0)
                    {
                        string fileName = Const.Path_CurrentFile;
                        string fileNameSplit = fileName.Substring(fileName.LastIndexOf("\\") + 1);
                        string extension = fileNameSplit.Substring(fileNameSplit.LastIndexOf(".") + 1);


                        string completeUrl = appConfig.ServerURL + "/fu?attachment_type=FA&folder_id=null&simpleShare=Y&convertVideo=N"
                                             + "&felix_id=" +
                                             appConfig.ID.ToString() + "&";



                        completeUrl = string.Concat(completeUrl, appConfig.SessionCookie);


                        string contentType = "image/" + extension;
                        // A pending rename is used once as the upload name and then cleared. The
                        // next upload goes back to the file's own name.
                        if (!string.IsNullOrEmpty(Const.Rename_FileName))
                        {
                            fileNameSplit = Const.Rename_FileName;
                            Const.Rename_FileName = string.Empty;
                        }
                        imageUploader.UploadImage(completeUrl, fileNameSplit, fileName, contentType);
                    }
                    else
                    {
                        UploadingComplete(Const.EMPTY, Const.Login_FenroDor_Account, 0, null);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same new-file upload as the parameterless overload, for any existing path. An empty or
        /// missing path does nothing and raises no event.
        /// </summary>
        public void UploadImageFromPath(string imagePath)
        {
            try
            {
                if (!String.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                {
                    var appConfig = Config.GetInstance();
                    if (appConfig.SessionCookie.Length > 0)
                    {
                        string fileName = imagePath;
                        string fileNameSplit = fileName.Substring(fileName.LastIndexOf("\\") + 1);
                        string extension = fileNameSplit.Substring(fileNameSplit.LastIndexOf(".") + 1);


                        string completeUrl = appConfig.ServerURL + "/fu?attachment_type=FA&folder_id=null&simpleShare=Y&convertVideo=N"
                                             + "&felix_id=" +
                                             appConfig.ID.ToString() + "&";



                        completeUrl = string.Concat(completeUrl, appConfig.SessionCookie);


                        string contentType = "image/" + extension;
                        // This shares the one-shot rename with the parameterless overload, so a
                        // rename set for one upload is consumed by whichever of the two runs
                        // first.
                        if (!string.IsNullOrEmpty(Const.Rename_FileName))
                        {
                            fileNameSplit = Const.Rename_FileName;
                            Const.Rename_FileName = string.Empty;
                        }
                        imageUploader.UploadImage(completeUrl, fileNameSplit, fileName, contentType);
                    }
                    else
                    {
                        UploadingComplete(Const.EMPTY, Const.Login_FenroDor_Account, 0, null);
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Uploads a GIF to the same file-upload endpoint, with the name and extension taken
        /// through Path helpers. With no session, it reports code -3 instead of the 0 used by the
        /// other upload methods.
        /// </summary>
        public void UploadGIF(string gifFilePath)
        {
            try
            {
                if (!string.IsNullOrEmpty(gifFilePath))
                {
                    var appConfig = Config.GetInstance();
                    if (appConfig.SessionCookie.Length > 0)
                    {
                        string fileName = Path.GetFileName(gifFilePath);
                        string extension = Path.GetExtension(gifFilePath);
                        string completeUrl = string.Empty;
                        completeUrl = appConfig.ServerURL + "/fu?attachment_type=FA&folder_id=null&simpleShare=Y&convertVideo=N"
                                            + "&felix_id=" +
                                                  appConfig.ID.ToString() + "&";


                        completeUrl = string.Concat(completeUrl, appConfig.SessionCookie);
                        string contentType = "image/" + extension;
                        imageUploader.UploadImage(completeUrl, fileName, gifFilePath, contentType);
                    }
                    else
                    {
                        UploadingComplete(Const.EMPTY, Const.Login_FenroDor_Account, -3, null);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Handles the uploader's result. A transport failure passes the response text on as the
        /// error. A server-reported 401 or 403 starts an implicit login that later repeats the
        /// upload. Any other server error reports the info text. A success reply with status "200"
        /// resets the attempt counter and reports the first file's public URL.
        /// </summary>
        private void OnImageUploaded(object sender, ImageUploadEventArgs args)
        {
            if (!args.IsError)
            {
                if (args.IsMSError)
                {
                    UploadFailure obj = JSONReader.ConvertJSONToObject<UploadFailure>(args.httpResponse);
                    Util.WriteToLogFile("Debug Failure status = " + obj.status, Const.ENABLEDEBUGLOGS, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);

                    // The status is parsed with Convert.ToInt32, so the comparison works on its
                    // numeric value, for example "403".
                    if (Convert.ToInt32(obj.status) == 403 || Convert.ToInt32(obj.status) == 401)
                    {
                        // A nonzero counter means an automatic login has already been tried. This
                        // rejection is therefore tracked as an automatic-login failure.
                        if (ImplicitLogin_Count > 0)
                        {
                            TrackingHelper.TrackEvent(Const.LOGIN, Const.LOGIN, Const.FAILED + "---" + Const.AUTOMATICALLY, null, false);
                        }

                        // Clearing BeforeImplicitLogin makes Trans_PostLogin call the
                        // parameterless UploadImage after the login. That overload uploads the
                        // shared current file again, not a path given to the other upload methods.
                        BeforeImplicitLogin = null;
                        Util.WriteToLogFile("Debug Error Before ImplicitLogin status = " + obj.status, Const.ENABLEDEBUGLOGS, false, SimpleShareWPF.Helpers.Utilityhelper.LogType.Info);
                        var appConfig = Config.GetInstance();
                        if (appConfig != null)
                        {
                            appConfig.SessionCookie = string.Empty;
                        }

                        ImplicitLogin();
                    }
                    else
                    {
                        UploadingComplete(Const.EMPTY, obj.info, args.errorCode, null);
                    }
                }
                else
                {

                    UploadResponse obj = JSONReader.ConvertJSONToObject<UploadResponse>(args.httpResponse);
                    if (obj != null)
                    {
                        // The status is compared as the exact string "200", not as a number.
                        if (obj.status.Equals("200"))
                        {
                            ImplicitLogin_Count = 0;
                            // mtime is set to whole seconds since the Unix epoch in UTC, truncated
                            // by the int cast. For example, a day and a half after the epoch gives
                            // 129600.
                            int currentSeconds = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
                            obj.info[0].mtime = currentSeconds.ToString();
                            // Only the first info entry is reported. Its public URL goes out with
                            // an empty error string and the full response object.
                            UploadingComplete(obj.info[0].publicUrl, "", args.errorCode, obj);
                        }
                        else
                        {
                            // A reply with any status other than "200" is reported with an empty
                            // URL, an empty error and no response object.
                            UploadingComplete(Const.EMPTY, Const.EMPTY, args.errorCode, null);
                        }
                    }
                    else
                    {
                        if (obj != null)
                        {
                            UploadingComplete(obj.info[0].publicUrl, "", args.errorCode, obj);
                        }
                        else
                        {

                            // A body that does not convert to an upload response is reported as an
                            // empty result with the uploader's error code.
                            UploadingComplete(Const.EMPTY, Const.EMPTY, args.errorCode, obj);
                        }
                    }

                }

            }
            else
            {
                // Transport-level failures pass the uploader's response text as the error string,
                // together with its error code.
                UploadingComplete(Const.EMPTY, args.httpResponse, args.errorCode, null);
            }
        }

        /// <summary>
        /// Forwards the uploader's progress numbers unchanged, and only when ProgressBarUpdated has
        /// a subscriber.
        /// </summary>
        private void OnProgreeBarUpdate(object sender, ProgressbarUpdateEventArgs data)
        {
            if (ProgressBarUpdated != null)
            {
                ProgressBarUpdated(data.data);
            }
        }

        /// <summary>
        /// Public so callers can reach the engine directly. Every Prepare method sends through this
        /// instance.
        /// </summary>
        public DordaTix.HTTP.HTTPEngine httpEngine;
        public HTTPImageUploader imageUploader;
        /// <summary>
        /// Holds the data of the most recent replayable request. EncodeTransaction sets it for most
        /// authenticated types, and OnImageUploaded clears it so the next implicit post-login
        /// repeats the upload. Trans_PostLogin re-encodes it when it is not null.
        /// </summary>
        private SSTransactionData BeforeImplicitLogin = null;
        /// <summary>
        /// Number of implicit logins sent since the last reset. ImplicitLogin compares it with the
        /// limit constant; an explicit login or a successful upload sets it back to 0.
        /// </summary>
        private int ImplicitLogin_Count = 0;
        public delegate void SettingsEventHandler(bool error, string message, string error_code);
        public delegate void SettingsEventHandlerSSO(bool error, string message, string error_code);
        public delegate void SetPasswordEventHandler(bool error, string message);
        /// <summary>
        /// Sign-up listeners receive the message, success type, error flag, error text and domain
        /// suggestions, in that order.
        /// </summary>
        public delegate void SignUpEventHandler(string message, string status, bool error, string error_string, string domains);
        public delegate void UploadEventHandler(string url, string error, int errorCode, UploadResponse obj);
        public delegate void ProgressbarUpdateHandler(long[] data);
        public delegate void Error(string str);
        /// <summary>
        /// Every argument except error is a string. For example, foreceUpgrade carries "false" or
        /// the server's force_update text, not a bool.
        /// </summary>
        public delegate void CheckForUpdateHandler(string version_Found, string filepath, string app_version, bool error, string error_string, string foreceUpgrade, string crc);
        public delegate void InvitationSendHandler(bool error, string error_string);
        public delegate void GetInvitationListHandler(bool error, string error_string);
        public delegate void GetCurrentStatusHandler(bool error, string str);
        public delegate void GetConfigurationHandler(bool error, string str);
        public delegate void GetHistoryHandler(bool error, string str);
        /// <summary>
        /// The replay argument is BeforeImplicitLogin at the time of the response, or null when the
        /// request failed.
        /// </summary>
        public delegate void DeleteFileHandle(bool error, string str, SSTransactionData BeforeImplicitLogin);
        public delegate void RenameFileHandle(bool error, string str, SSTransactionData BeforeImplicitLogin);
        public delegate void UpdateTagsHandle(bool error, string str, string fileID, SSTransactionData BeforeImplicitLogin);
        public delegate void ForgotPasswordHandle(bool error, string str);
        public delegate void GetDomainURL(bool error, string message, string error_code);
        public delegate void GetSignUpURL(bool error, string message, string error_code);
        public delegate void GetCurrentPlanImage(bool error, string str);
        public delegate void GetFetchSession(bool error, string str);
        /// <summary>
        /// Raised with error false both after a successful explicit login and after failed
        /// credentials; only the message tells these apart. It is raised with error true and
        /// Unauthorized once the implicit-login limit is reached.
        /// </summary>
        public event SettingsEventHandler LoggedIn;
        public event SettingsEventHandlerSSO LoggedIn_SSO;
        public event SetPasswordEventHandler SetPassword;
        public event SignUpEventHandler SignUp;
        /// <summary>
        /// Reports every upload outcome. Codes used in this class are 0 and -3 for no session, 500
        /// for the fallback in ClearData_LoginFailed, and 40301 for an SSO session loss. Other
        /// values are passed through from the uploader.
        /// </summary>
        public event UploadEventHandler UploadingComplete;
        public event ProgressbarUpdateHandler ProgressBarUpdated;
        public event CheckForUpdateHandler CheckForUpdated;
        public event InvitationSendHandler InvitationSend;
        public event GetInvitationListHandler GetInvitationList;
        public event GetCurrentStatusHandler GetCurrentStatus;
        public event GetConfigurationHandler GetConfiguration;
        public event GetHistoryHandler GetHistory;
        public event DeleteFileHandle DeleteFile;
        public event RenameFileHandle RenameFile;
        public event UpdateTagsHandle UpdateTags;
        public event ForgotPasswordHandle ForgotPassword;
        public event GetDomainURL getDomainURL;
        public event GetSignUpURL getSignUpURL;
        public event GetCurrentPlanImage getCurrentPlanimage;
        public event GetFetchSession fetchSession;
        /// <summary>
        /// Static, so subscribers see ImplicitLogin's SSO failure from any instance. ImplicitLogin
        /// raises it only when it has a subscriber.
        /// </summary>
        public static event Error error;
        /// <summary>
        /// Shared by all instances. Access goes only through newTransactionID.
        /// </summary>
        private static int _transactionID;
        /// <summary>
        /// Returns IDs from 1 to 99 in a cycle. When the stored value is 99 it is reset to 0 before
        /// the increment, so the sequence runs 98, 99, 1, 2. A fresh process starts at 1, because
        /// the field starts at 0.
        /// </summary>
        public static int newTransactionID
        {
            get
            {
                if (_transactionID == 99)
                {
                    _transactionID = 0;
                }
                _transactionID++;
                return _transactionID;
            }
        }
    }
}
