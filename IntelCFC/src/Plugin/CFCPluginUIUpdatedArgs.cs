using System;

namespace Intel.CFC.Plugin
{
    /// <summary>
    /// Event data handed to plugins when the CFC UI changes, carrying the new UI.
    /// </summary>
    public class CFCPluginUIUpdatedArgs : EventArgs
    {
        /// <summary>
        /// CFC UI is updated, used by plugins.
        /// </summary>
        /// <param name="ui">the CFC UI interface</param>
        public CFCPluginUIUpdatedArgs(PluginUI ui)
        {
            UI = ui;
        }

        /// <summary>
        /// The CFC UI
        /// </summary>
        public PluginUI UI { get; set; }
    }
}
