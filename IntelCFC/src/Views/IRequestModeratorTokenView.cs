using System;

namespace Intel.CFC.Views
{
    /// <summary>
    /// The view where a user asks for a moderator token; the calling application provides it.
    /// </summary>
    public interface IRequestModeratorTokenView
    {
        void CleanView();
        void CloseView();
        void OpenView();
        void EnableRequestControl();
        void DisableRequestControl();
        void ExceptionHandler(Exception error);
    }
}
