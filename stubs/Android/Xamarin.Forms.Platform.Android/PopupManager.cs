// Stand-in for Xamarin.Forms.Platform.Android.PopupManager: the alerts, action sheets, prompts and
// busy indicator pages ask for through MessagingCenter, each shown as one console line. A dialog
// stays open until the console answers it (yes / no / pick N).
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal static class PopupManager
    {
        private static readonly List<Dialog> OpenDialogs = new List<Dialog>();
        private static int busyCount;

        internal static void Subscribe(object subscriber)
        {
            MessagingCenter.Subscribe<Page, bool>(subscriber, Page.BusySetSignalName, OnPageBusy);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, OnAlertRequested);
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, OnPromptRequested);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, OnActionSheetRequested);
        }

        /// <summary>
        /// Taps a button of the topmost open dialog: "yes" (accept; the only button of a one-button
        /// alert; the destruction button of a sheet; OK of a prompt, with the text typed), "no"
        /// (cancel) or "pick" N (the sheet's N-th item). Returns null when answered, otherwise why
        /// not. Runs on the main thread.
        /// </summary>
        internal static string Answer(string answer, string argument)
        {
            if (OpenDialogs.Count == 0)
            {
                return "no dialog is open";
            }

            var dialog = OpenDialogs[OpenDialogs.Count - 1];
            var error = dialog.Answer(answer, argument);
            if (error == null)
            {
                OpenDialogs.Remove(dialog);
            }
            return error;
        }

        /// <summary>
        /// The back key dismisses the topmost dialog, as a cancel: an alert answers false, a sheet
        /// or a prompt null. Returns false when no dialog is open.
        /// </summary>
        internal static bool DismissTopDialog()
        {
            if (OpenDialogs.Count == 0)
            {
                return false;
            }

            var dialog = OpenDialogs[OpenDialogs.Count - 1];
            OpenDialogs.Remove(dialog);
            dialog.Dismiss();
            return true;
        }

        private static void OnPageBusy(Page sender, bool enabled)
        {
            var wasBusy = busyCount > 0;
            busyCount = Math.Max(0, enabled ? busyCount + 1 : busyCount - 1);
            if (wasBusy != busyCount > 0)
            {
                Console.WriteLine(busyCount > 0 ? "[busy] on" : "[busy] off");
            }
        }

        private static void OnAlertRequested(Page sender, AlertArguments arguments)
        {
            var buttons = arguments.Accept != null ? arguments.Accept + "/" + arguments.Cancel : arguments.Cancel;
            Show(new AlertDialog(arguments), "[alert] " + arguments.Title + ": " + arguments.Message + " [" + buttons + "]");
        }

        private static void OnActionSheetRequested(Page sender, ActionSheetArguments arguments)
        {
            var items = arguments.Buttons == null ? new string[0] : arguments.Buttons.ToArray();
            var line = "[sheet] " + arguments.Title + ":";
            for (var i = 0; i < items.Length; i++)
            {
                line += " " + (i + 1) + ") " + items[i];
            }
            if (arguments.Destruction != null)
            {
                line += " [destruction " + arguments.Destruction + "]";
            }
            if (arguments.Cancel != null)
            {
                line += " [" + arguments.Cancel + "]";
            }
            Show(new ActionSheetDialog(arguments, items), line);
        }

        private static void OnPromptRequested(Page sender, PromptArguments arguments)
        {
            Show(new PromptDialog(arguments), "[prompt] " + arguments.Title + ": " + arguments.Message + " [" + arguments.Accept + "/" + arguments.Cancel + "]");
        }

        private static void Show(Dialog dialog, string line)
        {
            OpenDialogs.Add(dialog);
            Console.WriteLine(line);
        }

        private abstract class Dialog
        {
            internal abstract string Answer(string answer, string argument);

            internal abstract void Dismiss();
        }

        private sealed class AlertDialog : Dialog
        {
            private readonly AlertArguments arguments;

            internal AlertDialog(AlertArguments arguments)
            {
                this.arguments = arguments;
            }

            internal override void Dismiss()
            {
                arguments.SetResult(false);
            }

            internal override string Answer(string answer, string argument)
            {
                switch (answer)
                {
                    case "yes":
                        arguments.SetResult(arguments.Accept != null);
                        return null;
                    case "no":
                        arguments.SetResult(false);
                        return null;
                    default:
                        return "an alert is open: answer yes or no";
                }
            }
        }

        private sealed class ActionSheetDialog : Dialog
        {
            private readonly ActionSheetArguments arguments;
            private readonly string[] items;

            internal ActionSheetDialog(ActionSheetArguments arguments, string[] items)
            {
                this.arguments = arguments;
                this.items = items;
            }

            internal override void Dismiss()
            {
                arguments.SetResult(null);
            }

            internal override string Answer(string answer, string argument)
            {
                switch (answer)
                {
                    case "pick":
                        int number;
                        if (!int.TryParse(argument, out number) || number < 1 || number > items.Length)
                        {
                            return "pick a number from 1 to " + items.Length;
                        }
                        arguments.SetResult(items[number - 1]);
                        return null;
                    case "yes":
                        if (arguments.Destruction == null)
                        {
                            return "the sheet has no destruction button: pick N or no";
                        }
                        arguments.SetResult(arguments.Destruction);
                        return null;
                    case "no":
                        // The cancel button answers its own text; a sheet without one is dismissed.
                        arguments.SetResult(arguments.Cancel);
                        return null;
                    default:
                        return "an action sheet is open: answer pick N or no";
                }
            }
        }

        private sealed class PromptDialog : Dialog
        {
            private readonly PromptArguments arguments;

            internal PromptDialog(PromptArguments arguments)
            {
                this.arguments = arguments;
            }

            internal override void Dismiss()
            {
                arguments.SetResult(null);
            }

            internal override string Answer(string answer, string argument)
            {
                switch (answer)
                {
                    case "yes":
                        arguments.SetResult(argument ?? arguments.InitialValue ?? string.Empty);
                        return null;
                    case "no":
                        arguments.SetResult(null);
                        return null;
                    default:
                        return "a prompt is open: answer yes TEXT or no";
                }
            }
        }
    }
}
