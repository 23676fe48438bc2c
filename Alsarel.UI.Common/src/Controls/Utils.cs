using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Text;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Input.Manipulations;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Runtime.InteropServices;

using Alsarel.UI.Common;
using Alsarel.UI.Models;
using Alsarel.UI.Common.Extension;

using Application = System.Windows.Application;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Path = System.IO.Path;

namespace Alsarel.UI.Common.Controls
{
    public static class Utils
    {/// <summary>
     /// Translates a virtual key code and keyboard state into the corresponding Unicode characters.
     /// </summary>
     /// <param name="wVirtKey">The w virt key.</param>
     /// <param name="wScanCode">The w scan code.</param>
     /// <param name="lpKeyState">State of the lp key.</param>
     /// <param name="pwszBuff">The WSZ buff.</param>
     /// <param name="cchBuff">The CCH buff.</param>
     /// <param name="wFlags">The w flags.</param>
     /// <returns>The number of characters written to the buffer, or -1 for a dead key.</returns>
        [DllImport("user32.dll")]
        public static extern int ToUnicode(
            uint wVirtKey,
            uint wScanCode,
            byte[] lpKeyState,
            [Out, MarshalAs(UnmanagedType.LPWStr)]
    StringBuilder pwszBuff,
            int cchBuff,
            uint wFlags);

        /// <summary>
            /// This function translates the numeric code into a code the system can understand, and is defined as follows. 
            /// </summary>
        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, MapType uMapType);

        /// <summary>
        /// This function gets the keyboard state
        /// </summary>
        /// <param name="lpKeyState">State of the lp key.</param>
        /// <returns>True if the keyboard state was retrieved.</returns>
        [DllImport("user32.dll")]
        public static extern bool GetKeyboardState(byte[] lpKeyState);

        /// <summary>
        /// Maps the virtual key.
        /// </summary>
        public enum MapType : uint
        {
            /// <summary>
            /// uCode is a virtual keycode and is translated into a scan code. If it is a virtual keycode that does not distinguish between left- and right-hand keys, the left-hand scan code is returned.
            /// </summary>
            MAPVK_VK_TO_VSC = 0x0,

            /// <summary>
            /// uCode is a scan code and is translated into a virtual keycode that distinguishes between left- and right-hand keys.
            /// </summary>
            MAPVK_VSC_TO_VK = 0x1,

            /// <summary>
            /// uCode is a virtual keycode and is translated into an unshifted character value in the low order word of the return value. Dead keys (diacritics) are indicated by setting the top bit of the return value. If there is no translation, the function returns 0.
            /// </summary>
            MAPVK_VK_TO_CHAR = 0x2,

            /// <summary>
            /// Windows NT/2000/XP: uCode is a scan code and is translated into a virtual keycode that distinguishes between left- and right-hand keys. If the scan code is prefixed with 0xE0 or 0xE1,
            /// the return value is extended virtual keycode values.
            /// </summary>
            MAPVK_VSC_TO_VK_EX = 0x3
        }

        /// <summary>
        /// Returns the active window.
        /// </summary>
        /// <returns>The IntPtr.</returns>
        /// <remarks>
        /// This returns a handle to the activie window in the application.
        /// It is a direct pinvoke.
        /// </remarks>
        [DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();

        /// <summary>
        /// Computes Cartesian Coordinate for the particular degree and radius.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="radius">The radius.</param>
        /// <returns>Point, that defines cartesian coordinate
        /// for the giver angle and radius.</returns>
        public static Point ComputeCartesianCoordinate(double angle, double radius)
        {
            // convert to radians
            var angleInRadians = Math.PI / 180 * (angle - 90);

            var x = (radius * Math.Cos(angleInRadians));
            // The point is relative to the circle's centre, so callers add the centre, for example
            // with Offset.
            var y = (radius * Math.Sin(angleInRadians));

            return new Point(x, y);
        }

        /// <summary>
        /// Returns a new point shifted by X and Y; the original Point value is not changed.
        /// </summary>
        public static Point Offset(this Point point, double X, double Y)
        {
            return new Point(point.X + X, point.Y + Y);
        }

        /// <summary>
        /// Takes a KeyEventArgs and handles conversions appropriately.
        /// </summary>
        /// <param name="textElement">The text element.</param>
        /// <param name="e">The e.</param>
        public static void HandleSpecialKeys(UIElement textElement, KeyEventArgs e)
        {
            string inputString = string.Empty;
            bool isSpecialKey = false;

            // When the key is special, the keystroke is replaced by a synthetic text event
            // carrying the key's character, and the original key event is marked handled so the
            // control does not also act on it.
            Utils.GetIsSpecialKey(e.Key, e.KeyboardDevice.Modifiers, out inputString, out isSpecialKey);

            if (isSpecialKey)
            {
                var textEvent = TextCompositionManager.TextInputEvent;
                var textArgs =
                    new TextCompositionEventArgs(
                        InputManager.Current.PrimaryKeyboardDevice,
                        new TextComposition(
                            InputManager.Current,
                            textElement,
                            inputString));
                
                // The routed event must be set before raising; otherwise RaiseEvent has no event
                // to route.
                textArgs.RoutedEvent = textEvent;
                textElement.RaiseEvent(textArgs);
                e.Handled = true;
            }
        }

        /// <summary>
        /// This takes in a keyevent args and handles conversions appropriately.
        /// </summary>
        /// <param name="textElement">The text element.</param>
        /// <param name="e">The e.</param>
        public static void HandleSpecialKeysPreview(UIElement textElement, KeyEventArgs e)
        {
            string inputString = string.Empty;
            bool isSpecialKey = false;

            Utils.GetIsSpecialKey(e.Key, e.KeyboardDevice.Modifiers, out inputString, out isSpecialKey);

            if (isSpecialKey)
            {
                // Raising the preview event here lets tunnelling handlers see the text before the
                // element's own TextInput handling runs.
                var textEvent = TextCompositionManager.PreviewTextInputEvent;
                var textArgs =
                    new TextCompositionEventArgs(
                        InputManager.Current.PrimaryKeyboardDevice,
                        new TextComposition(
                            InputManager.Current,
                            textElement,
                            inputString));
                textArgs.RoutedEvent = textEvent;
                textElement.RaiseEvent(textArgs);
                e.Handled = true;
            }
        }

        /// <summary>
        /// This method parses an keyboard key input for numbers
        /// </summary>
        /// <param name="textElement">The text element.</param>
        /// <param name="e">The e.</param>
        /// <param name="canBeNegative">if true, then '-' is allowed as first symbol</param>
        public static void HandleSpecialKeysInt(UIElement textElement, KeyEventArgs e, bool canBeNegative)
        {
            string inputString = string.Empty;
            bool isSpecialKey = false;

            Utils.GetNumberKey(e.Key, e.KeyboardDevice.Modifiers, canBeNegative, out inputString, out isSpecialKey);

            if (isSpecialKey)
            {
                var textEvent = TextCompositionManager.TextInputEvent;
                var textArgs =
                    new TextCompositionEventArgs(
                        InputManager.Current.PrimaryKeyboardDevice,
                        new TextComposition(
                            InputManager.Current,
                            textElement,
                            inputString));
                textArgs.RoutedEvent = textEvent;
                textElement.RaiseEvent(textArgs);
                e.Handled = true;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Determines whether [the specified input key] [is numeric] is numeric.
        /// </summary>
        /// <param name="inputKey">The input key.</param>
        /// <param name="modifiers">The modifiers.</param>
        /// <param name="inputString">The input string.</param>
        /// <param name="isSpecialKey">The is special key.</param>
        /// <param name="allowNegative">If true, '-' is returned as special (number) symbol</param>
        public static void GetNumberKey(Key inputKey, ModifierKeys modifiers, bool allowNegative,
            out string inputString, out bool isSpecialKey)
        {
            inputString = string.Empty;
            isSpecialKey = false;

            // Only the top-row digit keys are accepted; numeric keypad keys (NumPad0 to NumPad9)
            // are not listed and are therefore rejected.
            if (inputKey == Key.D0 ||
                inputKey == Key.D1 ||
                inputKey == Key.D2 ||
                inputKey == Key.D3 ||
                inputKey == Key.D4 ||
                inputKey == Key.D5 ||
                inputKey == Key.D6 ||
                inputKey == Key.D7 ||
                inputKey == Key.D8 ||
                inputKey == Key.D9)
            {
                // The live keyboard state decides the character, so a digit key that gives a
                // symbol, such as Shift+2 giving '@' on a US layout, is rejected.
                char digit = Utils.GetCharFromKey(inputKey);
                isSpecialKey = digit >= '0' && digit <= '9';
            }
            else if ((allowNegative == true) && (inputKey == Key.OemMinus))
            {
                isSpecialKey = true;
            }
            // As in GetIsSpecialKey, inputString is filled even when the key is rejected, so only
            // isSpecialKey says whether it may be typed.
            inputString = Utils.GetCharFromKey(inputKey).ToString();
        }

        /// <summary>
        /// Determines whether [the specified input key] [is special key].
        /// </summary>
        /// <param name="inputKey">The input key.</param>
        /// <param name="modifiers">The modifiers.</param>
        /// <param name="inputString">The input string.</param>
        /// <param name="isSpecialKey">The is special key.</param>
        public static void GetIsSpecialKey(Key inputKey, ModifierKeys modifiers,
            out string inputString, out bool isSpecialKey)
        {
            inputString = string.Empty;
            isSpecialKey = false;
            // Shift only matters for Space; every other listed key is special with or without
            // modifiers, and modifiers is otherwise unused.
            bool isKeyShiftPressed = (modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;

            if (inputKey == Key.R)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.E)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.X)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D0)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D1)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D2)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D3)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D4)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D5)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D6)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D7)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D8)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.D9)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.Space && !isKeyShiftPressed)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.Delete)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.Left)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.Right)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.Escape)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.F)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.OemPlus)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.OemMinus)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.A)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.I)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.O)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.P)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.M)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.Oem4)//left curly bracket
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.Oem6)//right curly bracket
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.B)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.S)
            {
                isSpecialKey = true;
            }
            else if (inputKey == Key.Oem3)// ` character
            {
                isSpecialKey = true;
            }
            // The character is computed for every key, special or not; callers must check
            // isSpecialKey before using inputString.
            inputString = Utils.GetCharFromKey(inputKey).ToString();
        }

        /// <summary>
        /// Returns the character associated with a particular key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The character.</returns>
        /// <remarks>
        /// It is a direct pinvoke to user32.
        /// </remarks>
        public static char GetCharFromKey(Key key)
        {
            // A space is returned whenever no character is produced, including for dead keys and
            // for keys such as Delete, Left, Right and Escape.
            char ch = ' ';

            // The buffer holds 256 bytes, one per virtual key, as GetKeyboardState expects; the
            // live shift and caps state therefore decides the character, so the same key can give
            // different text depending on what is held down.
            int virtualKey = KeyInterop.VirtualKeyFromKey(key);
            byte[] keyboardState = new byte[256];
            GetKeyboardState(keyboardState);

            uint scanCode = MapVirtualKey((uint)virtualKey, MapType.MAPVK_VK_TO_VSC);
            StringBuilder stringBuilder = new StringBuilder(2);

            // ToUnicode returns -1 for a dead key, 0 when the key has no character, and the count
            // of characters written otherwise. Only the first character is kept, so a key that
            // yields two characters loses the second.
            int result = ToUnicode((uint)virtualKey, scanCode, keyboardState, stringBuilder, stringBuilder.Capacity, 0);

            switch (result)
            {
                case -1:
                    break;
                case 0:
                    break;
                case 1:
                    {
                        ch = stringBuilder[0];
                        break;
                    }
                default:
                    {
                        ch = stringBuilder[0];
                        break;
                    }
            }

            return ch;
        }

        public static string GetCameraName(IUsbCamera device)
        {
            // DefaultColor and any colour without a case share the default name.
            string cameraString = Alsarel.Resources.Common.Properties.Resources.Firefly_Default;

            switch (device.Color)
            {
                case NGUsbCameraColor.DefaultColor:
                    cameraString = Alsarel.Resources.Common.Properties.Resources.Firefly_Default;
                    break;
                case NGUsbCameraColor.BLUE:
                    cameraString = Alsarel.Resources.Common.Properties.Resources.Firefly_Blue;
                    break;
                case NGUsbCameraColor.GREEN:
                    cameraString = Alsarel.Resources.Common.Properties.Resources.Firefly_Green;
                    break;
                case NGUsbCameraColor.GRAPHITE:
                    cameraString = Alsarel.Resources.Common.Properties.Resources.Firefly_Grey;
                    break;
                case NGUsbCameraColor.ORANGE:
                    cameraString = Alsarel.Resources.Common.Properties.Resources.Firefly_Orange;
                    break;
                case NGUsbCameraColor.PINK:
                    cameraString = Alsarel.Resources.Common.Properties.Resources.Firefly_Pink;
                    break;
                case NGUsbCameraColor.RED:
                    cameraString = Alsarel.Resources.Common.Properties.Resources.Firefly_Red;
                    break;
                default:
                    cameraString = Alsarel.Resources.Common.Properties.Resources.Firefly_Default;
                    break;
            }

            return cameraString;
        }

        /// <summary>
        /// Gets the FTU path.
        /// </summary>
        /// <returns>A file URI to the FTU content beside the running process</returns>
        public static string GetFTUPath(string ftu, bool localeDependent)
        {
            string ftuPath = string.Empty;

            // The content is looked up beside the process's main module, not the current working
            // directory.
            string thisProcessPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            // With localeDependent false, an empty segment is passed, and Path.Combine skips it,
            // giving for example "<exe dir>\FTU\intro.html".
            var ftuPathSuffix = localeDependent ? Alsarel.Resources.Common.Properties.Resources.FTUPath : ""; //Put the folder name for the selected locale
            string FtuDirectory = Path.Combine(thisProcessPath, "FTU", ftuPathSuffix, ftu);
            ftuPath = "file:///" + FtuDirectory;
        
            return ftuPath;
        }

        /// <summary>
        /// minVal must not exceed maxVal; if it does, values below minVal return minVal and values
        /// above maxVal return maxVal, with no error. A null val of a reference type throws on
        /// CompareTo.
        /// </summary>
        public static T Clamp<T>(this T val, T minVal, T maxVal) where T : System.IComparable<T>
        {
            if (val.CompareTo(minVal) < 0)
            {
                return minVal;
            }
            else if (val.CompareTo(maxVal) > 0)
            {
                return maxVal;
            }
            else
            {
                return val;
            }
        }


        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="activeWin">The active WIN.</param>
        /// <param name="browser">The browser.</param>
        /// <returns>Result of the show dialog request</returns>
        public static DialogResult ShowDialog(Window activeWin, CommonDialog browser)
        {
            // This initial value is always overwritten by one of the branches below.
            var result = DialogResult.Cancel;
            // With an owner the dialog is modal to that window and opens over it; without one it
            // falls back to the parameterless ShowDialog.
            if (activeWin != null)
            {
                result = browser.ShowDialog(activeWin.AsWin32Window());
            }
            else
            {
                result = browser.ShowDialog();
            }

            return result;
        }

        /// <summary>
        /// Applications the active window.
        /// </summary>
        /// <returns>The active window of the application </returns>
        public static System.Windows.Window ApplicationActiveWindow()
        {
            // Null is returned when no window is active or the lookup fails, which ShowDialog
            // treats as having no owner.
            Window activeWindow = null;
            try
            {
                activeWindow = GetActiveAppWindow();
            }
            catch (Exception)
            {
                // Too many things don't work when quitting the app to guarantee this is free of errors.
                // Since this is mostly used at program exit, we just ignore the errors.
            }

            return activeWindow;
        }

        /// <summary>
        /// Optimized call for retrieving the active window for your wpf application.
        /// </summary>
        /// <returns>
        /// The Window that currently has active focus in the application.
        /// </returns>
        public static Window GetActiveAppWindow()
        {
            Window activeWindow = null;
            try
            {
                // SingleOrDefault throws InvalidOperationException when more than one window
                // reports IsActive; that case falls through to the Win32 active window handle
                // instead.
                activeWindow = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
            }
            catch (InvalidOperationException)
            {
                // Possibility for multiple windows to think it's active (dialogs popping people in and out nondeterministically).
                IntPtr active = GetActiveWindow();
                // This second lookup can itself throw if two windows share the handle; that
                // exception is not caught here and reaches the caller.
                activeWindow = Application.Current.Windows.OfType<Window>().
                    SingleOrDefault(window => new WindowInteropHelper(window).Handle == active);
            }
            catch(Exception)
            {
                // Too many things don't work when quitting the app to guarantee this is free of errors.
                // Since this is mostly used at program exit, we just ignore the errors.
            }

            return activeWindow;
        }
   
    }
}
