/*
 * Shows a pin overlay on the shell icons of items that the pinning service reports as pinned.
 * Every instance the shell creates uses one static PinningControl built in the static constructor,
 * so status caching and availability checks are shared across icons. CanShowIcon passes only if
 * pinning is available and the path is on the pinning volume. It then also needs either a file pin
 * state of pinned or, for an .exe, a pinned application with that path.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using SharpShell;
using SharpShell.Interop;
using SharpShell.SharpIconOverlayHandler;

namespace Intel.Calnotor.Pinning.ShellExt
{
    [ComVisible(true)]
    public class CalnotorIconOverlay : SharpIconOverlayHandler
    {
        public CalnotorIconOverlay()
        {
            Log4NetMediator.Logger.Warn("Icon overlay construction!");
            _pinningControl = _commonPinningControl;
        }

        internal CalnotorIconOverlay(IPinningControl pinningControl)
        {
            // A null argument falls back to the shared control, as the public constructor does.
            this._pinningControl = pinningControl ?? _commonPinningControl;
        }

        protected override bool CanShowOverlay(string path, FILE_ATTRIBUTE attributes)
        {
            return CanShowIcon(path);
        }

        public virtual bool CanShowIcon(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                Log4NetMediator.Logger.Error("Path not exists " + path);
                return false;
            }

            // This also covers a failed static construction, which leaves the shared control null.
            if (_pinningControl == null || !_pinningControl.IsPinningAvailable)
                return false;
           

            if (!PathHelper.IsPathOnVolume(path, _pinningControl.CalnotorVolume))
                return false;

            //File
            try
            {
                // GetFilePinStatus throws PinException when the service call fails, and the catch
                // below turns that into no overlay.
                if (_pinningControl.GetFilePinStatus(path).PinState == PinState.PinStatePinned)
                    return true;

                //App
                string extension = Path.GetExtension(path);
                if (extension != null && extension.Equals(".exe", StringComparison.InvariantCultureIgnoreCase))
                    return _pinningControl.GetAppPinStatus(path) != null;
            }
            catch(Exception e)
            {
                Log4NetMediator.Logger.Error("Enter to " + e.Message);
            }

            return false;
        }

        protected override int GetPriority() { return 0; }

        protected override Icon GetOverlayIcon()
        {
            return EvleTix.Properties.Resources.____pin_solid;
        }

        //Common pinning control shared for all icons, let's try to avoid service overutilization
        private static IPinningControl _commonPinningControl; 
        private IPinningControl _pinningControl;
        
        /// <summary>
        /// If PinningControl construction throws, the error is logged, the shared control stays
        /// null, and every overlay check that uses it returns false.
        /// </summary>
        static CalnotorIconOverlay()
        {
            //Important to get to know whether pinning is generally available on the system..
            try
            {
                _commonPinningControl = new PinningControl();
            }
            catch(Exception e)
            {
                Log4NetMediator.Logger.Error("[TEST] Failed to construct Pinning control.", e);
            }
        }
    }
}
