using System;
using System.Collections.Generic;
using System.ServiceModel;
using Intel.CFC.EnterpriseServerReference;
using Intel.CFC.Presenters;
using Intel.CFC.Views;
using Xunit;

namespace Intel.CFC.Tests
{
    public class EnterpriseServerTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture standIn;

        public EnterpriseServerTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void TokenRequestForAKnownEmailIsSentAndClosesTheView()
        {
            var view = new RecordingView();
            var presenter = new RequestModeratorTokenPresenter(view, standIn.CreateClient());
            var responses = new List<ModTokenRequestedResponse>();
            presenter.ModTokenRequested += (s, e) => responses.Add(e.Response);

            presenter.RequestModeratorToken(StandInFixture.ModeratorEmail);

            Assert.Equal(ModTokenRequestedResponse.TokenSentSuccessfully, Assert.Single(responses));
            Assert.Equal(new[] { "CleanView", "CloseView" }, view.Calls);
            Assert.True(standIn.CreateClient().ValidateModeratorTokenEmail(standIn.ReadMailedToken(), StandInFixture.ModeratorEmail).Success);
        }
    }
}
