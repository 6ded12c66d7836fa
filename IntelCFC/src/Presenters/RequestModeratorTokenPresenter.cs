/*
 * Connects a moderator-token request view to a check-in service. The constructor requires both,
 * and it logs and throws ArgumentNullException if either is null. RequestModeratorToken sends the
 * email to the service, maps the returned status onto a ModTokenRequestedResponse, raises
 * ModTokenRequested, and then clears and closes the view. The other public methods and the two
 * handlers open, close or toggle the view. Each one catches any exception, logs it and passes it
 * to the view's ExceptionHandler instead of rethrowing it.
 */
using Intel.CFC.EnterpriseServerReference;
using Intel.CFC.Interfaces;
using Intel.CFC.Utils;
using Intel.CFC.Views;
using System;

namespace Intel.CFC.Presenters
{
    /// <summary>
    ///  Presenter of the RequesModeratorTokenView
    /// </summary>
    public class RequestModeratorTokenPresenter
    {
        #region Events
        /// <summary>
        /// Raised with a null sender once the service answers, carrying the mapped response.
        /// </summary>
        public event EventHandler<ModTokenRequestedArgs> ModTokenRequested;
        /// <summary>
        /// Raised only by CloseAllModalWindows, after this view has been cleared and closed, with a
        /// null sender and empty args.
        /// </summary>
        public event EventHandler CloseModalWindows;
        #endregion

        #region constructor

        /// <summary>
        /// Both dependencies are stored in get-only properties, so they cannot be replaced after
        /// construction.
        /// </summary>
        public RequestModeratorTokenPresenter(IRequestModeratorTokenView requestModeratorTokenView, ICheckInService checkInService)
        {
            if (requestModeratorTokenView == null)
            {
                LogManager.Instance.LogString("requestModeratorTokenView set as null reference in constructor RequestModeratorTokenPresenter.");
                throw new ArgumentNullException("requestModeratorTokenView", "requestModeratorTokenView set as null reference in constructor RequestModeratorTokenPresenter.");
            }

            if (checkInService == null)
            {
                LogManager.Instance.LogString("checkInService set as null reference in constructor RequestModeratorTokenPresenter.");
                throw new ArgumentNullException("checkInService", "checkInService set as null reference in constructor RequestModeratorTokenPresenter.");
            }

            this.RequestModeratorTokenView = requestModeratorTokenView;
            this.CheckInService = checkInService;
        }

        #endregion

        #region properties
        private IRequestModeratorTokenView RequestModeratorTokenView { get; }

        private ICheckInService CheckInService { get; }
        #endregion

        #region public methods

        /// <summary>
        /// The view is cleared before it is closed, so it opens empty next time.
        /// </summary>
        public void CloseRequestModeratorTokenView()
        {
            try
            {
                this.RequestModeratorTokenView.CleanView();
                this.RequestModeratorTokenView.CloseView();
            }
            catch (Exception error)
            {
                LogManager.Instance.LogException("Error at RequestModeratorTokenPresenter, CloseConnectedUsers", error);
                this.RequestModeratorTokenView.ExceptionHandler(error);
            }
        }

        /// <summary>
        /// If CleanView or CloseView throws, control jumps to the catch and the event is not
        /// raised.
        /// </summary>
        public void CloseAllModalWindows()
        {
            try
            {
                this.RequestModeratorTokenView.CleanView();
                this.RequestModeratorTokenView.CloseView();
                this.CloseModalWindows?.Invoke(null, EventArgs.Empty);
            }
            catch (Exception error)
            {
                LogManager.Instance.LogException("Error at RequestModeratorTokenPresenter, CloseConnectedUsers", error);
                this.RequestModeratorTokenView.ExceptionHandler(error);
            }
        }

        public void RequestModeratorToken(string moderatorEmail)
        {
            try
            {
                // Blank or whitespace input returns without calling the service, raising the event
                // or closing the view, so the view stays open.
                if (string.IsNullOrWhiteSpace(moderatorEmail))
                {
                    return;
                }

                // If this call throws, the event is not raised and the view stays open; the catch
                // logs the error and passes it to the view.
                var result = CheckInService.RequestModeratorToken(moderatorEmail);
                ModTokenRequestedArgs args;
                // Success and an unknown email are reported without logging, while
                // email-service-down and internal errors are logged. Any other status value falls
                // to the default branch and is reported as InternalError.
                switch (result.Status)
                {
                    case RequestSatus.TokenSentSuccessfully:
                        args = new ModTokenRequestedArgs(ModTokenRequestedResponse.TokenSentSuccessfully);
                        break;
                    case RequestSatus.UknownEmail:
                        args = new ModTokenRequestedArgs(ModTokenRequestedResponse.UknownEmail);
                        break;
                    case RequestSatus.EmailServiceDown:
                        args = new ModTokenRequestedArgs(ModTokenRequestedResponse.EmailServiceDown);
                        LogManager.Instance.LogString("Moderator Invite Request result: EmailServiceDown");
                        break;
                    case RequestSatus.InternalError:
                        args = new ModTokenRequestedArgs(ModTokenRequestedResponse.InternalError);
                        LogManager.Instance.LogString("Moderator Invite Request result: InternalError");
                        break;
                    default:
                        args = new ModTokenRequestedArgs(ModTokenRequestedResponse.InternalError);
                        LogManager.Instance.LogString("Moderator Invite Request result: InternalError");
                        break;
                }

                // Subscribers run before the view is cleaned and closed; if one of them throws,
                // the view stays open and the error goes to the catch.
                this.ModTokenRequested?.Invoke(null, args);
                RequestModeratorTokenView.CleanView();
                RequestModeratorTokenView.CloseView();
            }
            catch (Exception error)
            {
                LogManager.Instance.LogException("Error at RequestModeratorTokenPresenter, RequestModeratorToken", error);
                this.RequestModeratorTokenView.ExceptionHandler(error);
            }
        }
        
        /// <summary>
        /// Only forwards to the view; any failure is logged and handed to the view's
        /// ExceptionHandler.
        /// </summary>
        public void EnableRequestAction()
        {
            try
            {
                this.RequestModeratorTokenView.EnableRequestControl();
            }
            catch (Exception error)
            {
                LogManager.Instance.LogException("Error at RequestModeratorTokenPresenter, EnableRequestAction", error);
                this.RequestModeratorTokenView.ExceptionHandler(error);
            }
        }

        /// <summary>
        /// Counterpart of EnableRequestAction, with the same error handling.
        /// </summary>
        public void DisableRequestAction()
        {
            try
            {
                this.RequestModeratorTokenView.DisableRequestControl();
            }
            catch (Exception error)
            {
                LogManager.Instance.LogException("Error at RequestModeratorTokenPresenter, DisableRequestAction", error);
                this.RequestModeratorTokenView.ExceptionHandler(error);
            }
        }
        #endregion

        #region events handlers

        /// <summary>
        /// Does the same as CloseRequestModeratorTokenView, but in event-handler form so it can be
        /// subscribed to an event; the sender and args are ignored.
        /// </summary>
        public void ConnectedUsersPresenter_OnCloseRequestModeratorTokenControl(object sender, EventArgs e)
        {
            try
            {
                this.RequestModeratorTokenView.CleanView();
                this.RequestModeratorTokenView.CloseView();
            }
            catch (Exception error)
            {
                LogManager.Instance.LogException("Error at RequestModeratorTokenPresenter, ConnectedUsersPresenter_OnCloseRequestModeratorTokenControl", error);
                this.RequestModeratorTokenView.ExceptionHandler(error);
            }
        }

        /// <summary>
        /// The view is cleared before it opens, so it always opens from a cleared state.
        /// </summary>
        public void ConnectedUsersPresenter_OnOpenRequestModeratorTokenControl(object sender, EventArgs e)
        {
            try
            {
                this.RequestModeratorTokenView.CleanView();
                this.RequestModeratorTokenView.OpenView();
            }
            catch (Exception error)
            {
                LogManager.Instance.LogException("Error at RequestModeratorTokenPresenter, ConnectedUsersPresenter_OnOpenRequestModeratorTokenControl", error);
                this.RequestModeratorTokenView.ExceptionHandler(error);
            }
        }
        
        #endregion
    }

    /// <summary>
    /// RequestModeratorTokenPresenter event args
    /// </summary>
    public class ModTokenRequestedArgs : EventArgs
    {
        /// <summary>
        /// Settable after construction, and the same instance goes to every subscriber, so a change
        /// made by one handler is seen by the handlers after it.
        /// </summary>
        public ModTokenRequestedResponse Response { get; set; }

        public ModTokenRequestedArgs(ModTokenRequestedResponse response)
        {
            Response = response;
        }
    }
}
