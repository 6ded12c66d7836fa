using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Intel.CFC.Presenters;
using Xunit;

namespace Intel.CFC.Tests
{
    [Collection("StandIn")]
    public class EnterpriseServerTests
    {
        private readonly StandInFixture standIn;

        public EnterpriseServerTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        private static List<ModTokenRequestedResponse> Responses(RequestModeratorTokenPresenter presenter)
        {
            var responses = new List<ModTokenRequestedResponse>();
            // The handler is attached before any request is made, so every ModTokenRequested
            // response raised afterwards lands in the returned list.
            presenter.ModTokenRequested += (s, e) => responses.Add(e.Response);
            return responses;
        }

        [Fact]
        public void TokenRequestForAKnownEmailIsSentAndClosesTheView()
        {
            var view = new RecordingView();
            var presenter = new RequestModeratorTokenPresenter(view, standIn.CreateClient());
            var responses = Responses(presenter);

            presenter.RequestModeratorToken(StandInFixture.ModeratorEmail);

            Assert.Equal(ModTokenRequestedResponse.TokenSentSuccessfully, Assert.Single(responses));
            Assert.Equal(new[] { "CleanView", "CloseView" }, view.Calls);
            Assert.True(standIn.CreateClient().ValidateModeratorTokenEmail(standIn.ReadMailedToken(), StandInFixture.ModeratorEmail).Success);
        }

        [Fact]
        public void UnknownEmailIsReportedAndBlankEmailAsksNothing()
        {
            var view = new RecordingView();
            var presenter = new RequestModeratorTokenPresenter(view, standIn.CreateClient());
            var responses = Responses(presenter);

            // A blank e-mail raises no response and touches the view in no way, so the presenter
            // must stop before it calls the service.
            presenter.RequestModeratorToken("   ");
            Assert.Empty(responses);
            Assert.Empty(view.Calls);

            presenter.RequestModeratorToken("stranger@example.com");
            Assert.Equal(ModTokenRequestedResponse.UknownEmail, Assert.Single(responses));
            // An unknown e-mail is an ordinary answer, not an error, so the view's error list
            // stays empty.
            Assert.Empty(view.Errors);
        }

        [Fact]
        public void AStoppedServerReachesTheViewsExceptionHandler()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once, so nothing
            // listens there and the client's call fails to connect.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var view = new RecordingView();
            var presenter = new RequestModeratorTokenPresenter(view, standIn.CreateClient("http://127.0.0.1:" + freePort + "/CCService"));
            var responses = Responses(presenter);

            presenter.RequestModeratorToken(StandInFixture.ModeratorEmail);

            Assert.Empty(responses);
            // The connection failure goes to the view's exception handler exactly once, and no
            // response event or view action follows.
            Assert.Single(view.Errors);
            Assert.Empty(view.Calls);
        }

        [Fact]
        public void ViewActionsReachTheViewAndItsErrorsReachItsHandler()
        {
            var view = new RecordingView();
            var presenter = new RequestModeratorTokenPresenter(view, standIn.CreateClient());
            var closed = 0;
            presenter.CloseModalWindows += (s, e) => closed++;

            presenter.ConnectedUsersPresenter_OnOpenRequestModeratorTokenControl(null, EventArgs.Empty);
            presenter.EnableRequestAction();
            presenter.DisableRequestAction();
            presenter.ConnectedUsersPresenter_OnCloseRequestModeratorTokenControl(null, EventArgs.Empty);
            presenter.CloseRequestModeratorTokenView();
            presenter.CloseAllModalWindows();

            // Opening the control gives CleanView then OpenView. The enable and disable calls each
            // map to one view call. Each of the three closing calls gives CleanView then
            // CloseView.
            Assert.Equal(new[] { "CleanView", "OpenView", "EnableRequestControl", "DisableRequestControl", "CleanView", "CloseView", "CleanView", "CloseView", "CleanView", "CloseView" }, view.Calls);
            // Of the calls above, only one raises CloseModalWindows.
            Assert.Equal(1, closed);
            Assert.Throws<ArgumentNullException>(() => new RequestModeratorTokenPresenter(null, standIn.CreateClient()));

            // With FailWith set, the recording view throws on its next action; the same exception
            // object must reach its error list instead of escaping EnableRequestAction.
            view.FailWith = new InvalidOperationException("view is gone");
            presenter.EnableRequestAction();
            Assert.Same(view.FailWith, Assert.Single(view.Errors));
        }
    }
}
