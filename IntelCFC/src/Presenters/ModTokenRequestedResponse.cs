namespace Intel.CFC.Presenters
{
    /// <summary>
    /// The outcome of a moderator token request, as ModTokenRequested reports it.
    /// </summary>
    public enum ModTokenRequestedResponse
    {
        TokenSentSuccessfully,
        UknownEmail,
        EmailServiceDown,
        InternalError
    }
}
