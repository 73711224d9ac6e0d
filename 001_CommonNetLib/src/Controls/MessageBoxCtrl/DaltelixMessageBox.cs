using System;
using System.ComponentModel;
using System.Security;
using System.Windows;
using CommonNetLib.Themes;
using HANDLE = System.IntPtr;


namespace CommonNetLib.Controls.MessageBoxCtrl
{
   /// <summary>
   /// Two paths: Show(MessageType, ...) builds a themed WPF message box, and Show/ShowCore with an
   /// owner handle call the Win32 MessageBox directly.
   /// </summary>
   public static class DaltelixMessageBox
   {
      /// <summary>
      /// Return codes of the Win32 MessageBox function.
      /// </summary>
      private const int IDOK = 1;
      private const int IDCANCEL = 2;
      private const int IDABORT = 3;
      private const int IDRETRY = 4;
      private const int IDIGNORE = 5;
      private const int IDYES = 6;
      private const int IDNO = 7;

      /// <summary>
      /// Default-button flags, ORed into the Win32 style value.
      /// </summary>
      private const int DEFAULT_BUTTON1 = 0x00000000;
      private const int DEFAULT_BUTTON2 = 0x00000100;
      private const int DEFAULT_BUTTON3 = 0x00000200;


      /// <summary>
      /// CharSet.Auto selects the Unicode entry point on current Windows. BestFitMapping = false
      /// stops characters being silently replaced with look-alikes if the ANSI form is used.
      /// </summary>
      [System.Runtime.InteropServices.DllImport("User32.dll", SetLastError = true,
         CharSet = System.Runtime.InteropServices.CharSet.Auto, BestFitMapping = false,
         EntryPoint = "MessageBox")]
      [SuppressUnmanagedCodeSecurityAttribute()]
      [System.Security.SecurityCritical]
      public static extern int MessageBox(System.Runtime.InteropServices.HandleRef hWnd, String text, String caption, int type);

      #region Win32 ConversionFunctions

      private static MessageBoxResult Win32ToMessageBoxResult(int value)
      {
         switch (value)
         {
            case IDOK:
               return MessageBoxResult.OK;
            case IDCANCEL:
               return MessageBoxResult.Cancel;
            case IDYES:
               return MessageBoxResult.Yes;
            case IDNO:
               return MessageBoxResult.No;
            // A return of 0 (the call failed), abort, retry or ignore all map to No.
            default:
               return MessageBoxResult.No;
         }
      }


      /// <summary>
      /// None, or a result the button set doesn't offer, selects the first button. Example:
      /// YesNoCancel with Cancel selects the third button.
      /// </summary>
      private static int DefaultResultToButtonNumber(MessageBoxResult result, MessageBoxButton button)
      {
         if (result == MessageBoxResult.None)
         {
            return DEFAULT_BUTTON1;
         }

         switch (button)
         {
            case MessageBoxButton.OK:
               return DEFAULT_BUTTON1;
            case MessageBoxButton.OKCancel:
               return (MessageBoxResult.Cancel == result) ? DEFAULT_BUTTON2 : DEFAULT_BUTTON1;
            case MessageBoxButton.YesNoCancel:
               return ((MessageBoxResult.No == result) ? DEFAULT_BUTTON2 : ((MessageBoxResult.Cancel == result) ? DEFAULT_BUTTON3 : DEFAULT_BUTTON1));
            case MessageBoxButton.YesNo:
               return (MessageBoxResult.No == result) ? DEFAULT_BUTTON2 : DEFAULT_BUTTON1;
            default:
               return DEFAULT_BUTTON1;
         }
      }
      #endregion Win32 ConversionFunctions


      #region Helper

      /// <summary>
      /// Choose the right icon, the right buttons and the right caption.
      /// </summary>
      private static void GetMessageForm(MessageType messageType, string question, ref string caption, out MessageBoxButton messageBoxButton,
                                         out MessageBoxImage messageBoxImage)
      {
         // Loaded on every call. Captions are taken from it only when the caller passed none.
         var rd = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };

         switch (messageType)
         {
            // Show an error box.
            case MessageType.Error:
               messageBoxImage = MessageBoxImage.Error;
               if (string.IsNullOrEmpty(caption))
               {
                  caption = (string)rd[ResourceKeys.LabelErrorKey];
               }
               // With a question the user answers Yes/No; without one only OK is offered.
               messageBoxButton = string.IsNullOrEmpty(question) ? MessageBoxButton.OK : MessageBoxButton.YesNo;
               break;

            // Show an information box.
            case MessageType.Info:
               messageBoxImage = MessageBoxImage.Information;
               if (string.IsNullOrEmpty(caption))
               {
                  caption = (string)rd[ResourceKeys.LabelInformationKey];
               }
               messageBoxButton = string.IsNullOrEmpty(question) ? MessageBoxButton.OK : MessageBoxButton.YesNo;
               break;

            // Show a question box 
            // if there is no question, it has to be chosen between OK/Cancel
            // if there is a question, it has to be chosen between Yes/No
            case MessageType.Question:
               messageBoxImage = MessageBoxImage.Exclamation;
               if (string.IsNullOrEmpty(caption))
               {
                  caption = (string)rd[ResourceKeys.LabelQuestionKey];
               }
               messageBoxButton = string.IsNullOrEmpty(question) ? MessageBoxButton.OKCancel : MessageBoxButton.YesNo;
               break;

            // Show a yes/no/cancel question box 
            // user decides, independent of action 
            // Yes, No, Cancel
            case MessageType.ActionIndependentQuestion:
               messageBoxImage = MessageBoxImage.Exclamation;
               if (string.IsNullOrEmpty(caption))
               {
                  caption = (string)rd[ResourceKeys.LabelQuestionKey];
               }
               messageBoxButton = MessageBoxButton.YesNoCancel;
               break;

            // Show a warning box.
            case MessageType.Warning:
               messageBoxImage = MessageBoxImage.Warning;
               if (string.IsNullOrEmpty(caption))
               {
                  caption = (string)rd[ResourceKeys.LabelWarningKey];
               }
               messageBoxButton = string.IsNullOrEmpty(question) ? MessageBoxButton.OKCancel : MessageBoxButton.YesNo;
               break;

            // Show a yes/no/cancel question box 
            // user decides, independent of action
            // Yes, No, Cancel
            case MessageType.ActionIndependentWarning:
               messageBoxImage = MessageBoxImage.Warning;
               if (string.IsNullOrEmpty(caption))
               {
                  caption = (string)rd[ResourceKeys.LabelWarningKey];
               }

               messageBoxButton = MessageBoxButton.YesNoCancel;
               break;

            // The caption is left as passed, possibly empty, and no icon is shown.
            case MessageType.UserInfo:
            default:
               messageBoxButton = MessageBoxButton.OK;
               messageBoxImage = MessageBoxImage.None;
               break;
         }
      }


      /// <summary>
      /// Builds a MessageBox text out of the message, the reason, the advice and the question.
      /// Puts a line between those strings, if they are not empty.
      /// </summary>
      private static string GetMessageText(string messageBoxText, string question, string reason, string advice)
      {
         // Reason follows the text after a single line break; advice and question each follow
         // after a blank line. Example: text "A", reason "B", question "C?" gives "A", "B", a
         // blank line, then "C?".
         string delimiter = Environment.NewLine + Environment.NewLine;
         string innerMessageBoxText = messageBoxText;

         // If there is a reason for the message
         if (!string.IsNullOrEmpty(reason))
         {
            if (!string.IsNullOrEmpty(innerMessageBoxText))
            {
               innerMessageBoxText += Environment.NewLine + reason;
            }
            else
            {
               innerMessageBoxText += reason;
            }
         }

         // If there is are advices for the message
         if (!string.IsNullOrEmpty(advice))
         {
            if (!string.IsNullOrEmpty(innerMessageBoxText))
            {
               innerMessageBoxText += delimiter + advice;
            }
            else
            {
               innerMessageBoxText += advice;
            }
         }

         // If there is a question for the message
         if (!string.IsNullOrEmpty(question))
         {
            if (!string.IsNullOrEmpty(innerMessageBoxText))
            {
               innerMessageBoxText += delimiter + question;
            }
            else
            {
               innerMessageBoxText += question;
            }
         }

         return innerMessageBoxText;
      }

      #endregion Helper


      /// <summary>
      /// Definition of the different kinds of message boxes.
      /// 
      /// Application modal message box
      /// (see http://msdn.microsoft.com/en-us/library/system.windows.messageboxoptions.aspx)
      /// </summary>
      /// <param name="messageType">Message type</param>
      /// <param name="messageBoxText">Message text</param>
      /// <param name="question">e.g. "Do you want to ..."</param>
      /// <param name="reason">Optional: The reason, why the question should be displayed</param>
      /// <param name="advice">Optional</param>
      /// <param name="caption">Optional</param>
      /// <returns>Message box result</returns>
      public static MessageBoxResult Show(MessageType messageType, string messageBoxText, string reason = "", 
         string advice = "", string question = "", string caption = "")
      {
         MessageBoxButton messageBoxButton;
         MessageBoxImage messageBoxImage;
         // The caption is passed by ref so an empty caption can be replaced with the theme text.
         // The question both selects the buttons and is appended to the text.
         GetMessageForm(messageType, question, ref caption, out messageBoxButton, out messageBoxImage);
         string innerMessageBoxText = GetMessageText(messageBoxText, question, reason, advice);

         // Shown without an owner window.
         return System.Windows.MessageBox.Show(innerMessageBoxText, caption, messageBoxButton, messageBoxImage);
      }


      /// <summary>
      ///  This method calls into Win32 MessageBox through PInvoke.
      /// </summary>
      /// <param name="owner">Owner window handle</param>
      /// <param name="messageBoxText">Actual text to display in the message box</param>
      /// <param name="caption">Caption of the message box</param>
      /// <param name="button">The actual button to be shown in the message box</param>
      /// <param name="icon">The icon to nbe displayed in the message box</param>
      [System.Security.SecurityCritical]
      public static MessageBoxResult Show(IntPtr owner, string messageBoxText,
         string caption, MessageBoxButton button, MessageBoxImage icon)
      {
         // No default button and no options.
         return ShowCore(owner, messageBoxText, caption, button, icon, MessageBoxResult.None, 0);
      }


      [System.Security.SecurityCritical]
      public static MessageBoxResult ShowCore(IntPtr owner, string messageBoxText,
                                              string caption, MessageBoxButton button, 
                                              MessageBoxImage icon, MessageBoxResult defaultResult,
                                              MessageBoxOptions options)
      {
         // Every argument is checked before the native call; any invalid value throws
         // InvalidEnumArgumentException and no box is shown.
         if (!IsValidMessageBoxButton(button))
         {
            throw new InvalidEnumArgumentException("button", (int)button, typeof(MessageBoxButton));
         }

         if (!IsValidMessageBoxImage(icon))
         {
            throw new InvalidEnumArgumentException("icon", (int)icon, typeof(MessageBoxImage));
         }

         if (!IsValidMessageBoxResult(defaultResult))
         {
            throw new InvalidEnumArgumentException("defaultResult", (int)defaultResult, typeof(MessageBoxResult));
         }

         if (!IsValidMessageBoxOptions(options))
         {
            throw new InvalidEnumArgumentException("options", (int)options, typeof(MessageBoxOptions));
         }

         // ORs the values straight into the Win32 style value. This relies on the WPF button,
         // image and option values matching the Win32 MB_ constants.
         int i = (int)button | (int)icon | DefaultResultToButtonNumber(defaultResult, button) | (int)options;

         // An owner of IntPtr.Zero gives a box without an owner window.
         return Win32ToMessageBoxResult(MessageBox(new System.Runtime.InteropServices.HandleRef(null, owner), messageBoxText, caption, i));
      }

   
      #region Validate Method Parameters

      /// <summary>
      /// Validate Method Parameters button
      /// </summary>
      private static bool IsValidMessageBoxButton(MessageBoxButton value)
      {
         // Only the four defined WPF button sets pass.
         if ((value != MessageBoxButton.OK) && (value != MessageBoxButton.OKCancel) && (value != MessageBoxButton.YesNo))
         {
            return (value == MessageBoxButton.YesNoCancel);
         }
         return true;
      }


      /// <summary>
      /// Validate Method Parameters image.
      /// </summary>
      private static bool IsValidMessageBoxImage(MessageBoxImage value)
      {
         // Several names share one value (Asterisk and Information; Hand, Error and Stop;
         // Exclamation and Warning), so each pair or triple is one check.
         return value == MessageBoxImage.Asterisk 
            || value == MessageBoxImage.Hand 
            || value == MessageBoxImage.Exclamation
            || value == MessageBoxImage.Error
            || value == MessageBoxImage.Information
            || value == MessageBoxImage.None
            || value == MessageBoxImage.Question
            || value == MessageBoxImage.Stop
            || value == MessageBoxImage.Warning ;
      }


      /// <summary>
      /// Validate Method Parameters result.
      /// </summary>
      private static bool IsValidMessageBoxResult( MessageBoxResult value)
      {
         if ((value != MessageBoxResult.Cancel) && (value != MessageBoxResult.No) && (value != MessageBoxResult.None) 
            && ((value != MessageBoxResult.OK) && (value != MessageBoxResult.Yes)))
         {
            return false;
         }
         return true;
      }


      /// <summary>
      /// Validate Method Parameters options.
      /// </summary>
      private static bool IsValidMessageBoxOptions(MessageBoxOptions value)
      {
         const int num = -3801089;
         // The value passes only if it sets none of the bits in this mask.
         return ((value & (MessageBoxOptions)num) == MessageBoxOptions.None);
      }
      #endregion
   }
}
