/*
 * Moves or resizes every selected workspace control by 1 unit, or by 10 when snap-to-grid is on,
 * in response to routed commands. Nudge handlers pass a direction string to NudgeControls, which
 * shifts position. Tweak handlers pass one to TweakControls, which finds each selected element's
 * control and hands it to TweakControl to change its size. Both paths change every matched control
 * first, then mark the template dirty and create a single undo point. cbNudge_CanExecute enables a
 * command only when a workspace with a template and selected controls exists.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using QwikTouchProControls;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {
        private void cbNudgeRight_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NudgeControls("Right");

            // The event is marked handled only when the command carries a parameter; with a null
            // parameter the nudge still happens but routing continues.
            if (e.Parameter != null)
            {
                e.Handled = true;
            }
        }

        private void cbNudgeUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NudgeControls("Up");

            if (e.Parameter != null)
            {
                e.Handled = true;
            }
        }

        private void cbNudgeDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NudgeControls("Down");

            if (e.Parameter != null)
            {
                e.Handled = true;
            }
        }

        void NudgeControls(string Parameter)
        {
            int INudgeFactor = 1;

            if (ActiveWorkSpace.isSnapToGrid == true)
                INudgeFactor = 10;


            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                // The match compares the string forms of the control's Id and the element's Tag;
                // Find returns null when no control matches, so such elements are skipped.
                QTPControl selectedQTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (selectedQTPC != null)
                {
                    switch (Parameter)
                    {
                        case "Left":
                            // Current and Original positions shift by the same amount, so their
                            // difference is kept; an unrecognised direction string changes
                            // nothing.
                            selectedQTPC.Left -= INudgeFactor;
                            selectedQTPC.OriginalLeft -= INudgeFactor;
                            break;
                        case "Right":
                            selectedQTPC.Left += INudgeFactor;
                            selectedQTPC.OriginalLeft += INudgeFactor;
                            break;
                        case "Up":
                            selectedQTPC.Top -= INudgeFactor;
                            selectedQTPC.OriginalTop -= INudgeFactor;
                            break;
                        case "Down":
                            selectedQTPC.Top += INudgeFactor;
                            selectedQTPC.OriginalTop += INudgeFactor;
                            break;
                    }
                }
            }

            // This runs after the loop even if no element matched, so a command always ends with
            // one dirty flag and one undo point.
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true; // workspace is dirty
            ActiveWorkSpace.CreateUndoPoint(); // Add UNDO Point

        }


        private void cbTweakLeft_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            TweakControls("Left");
            // Unlike the nudge handlers, tweak handlers always mark the event handled.
            e.Handled = true;
        }

        private void cbTweakRight_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            TweakControls("Right");
            e.Handled = true;
        }

        private void cbTweakUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            TweakControls("Up");
            e.Handled = true;
        }

        private void cbTweakDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            TweakControls("Down");
            e.Handled = true;
        }

        void TweakControl(QTPControl thisQTPControl, string Parameter)
        {

            int INudgeFactor = 1;
            if (ActiveWorkSpace.isSnapToGrid == true)
                INudgeFactor = 10;


            switch (Parameter)
            {
                // Shrinking is refused if the result would fall below 10; e.g. with snap on, width
                // 15 gives 15 - 10 = 5, so the width stays 15, while with snap off width 11
                // becomes 10.
                case "Left":
                    // tweak smaller
                    if (thisQTPControl.Width - INudgeFactor >= 10)
                        thisQTPControl.Width -= INudgeFactor;
                    break;

                // Growing has no upper limit.
                case "Right":
                    // tweak wider
                    thisQTPControl.Width += INudgeFactor;

                    break;

                // Height follows the same minimum of 10 as width.
                case "Up":
                    // tweak shorter
                    if (thisQTPControl.Height - INudgeFactor >= 10)
                        thisQTPControl.Height -= INudgeFactor;

                    break;

                case "Down":
                    // tweak taller
                    thisQTPControl.Height += INudgeFactor;
                    break;
            }


        }

        void TweakControls(string Parameter)
        {
            List<QTPControl> SelectedQTPCs = new List<QTPControl>();


            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                // As in NudgeControls, a selected element with no matching control is skipped,
                // since TweakControl reads the control's size straight away.
                QTPControl selectedQTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (selectedQTPC != null)
                    TweakControl(selectedQTPC, Parameter);

            }

            // The undo point is taken once after every selected control is resized, so one command
            // yields one undo step.
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true; // workspace is dirty
            ActiveWorkSpace.CreateUndoPoint(); // Add UNDO Point

        }


        private void cbNudge_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // can nudge if the active workspace exists, and its templete exists, and selectedQTPControls exists and has at least 1 items
            if (
                     ActiveWorkSpace != null
                  && ActiveWorkSpace.WorkspaceTemplate != null
                  && ActiveWorkSpace.SelectedQTPControls() != null
                  && ActiveWorkSpace.SelectedQTPControls().Count > 0
                )
            {

                // CanExecute is never set to false here, so it stays at its default whenever any
                // condition fails; the event is marked handled either way.
                e.CanExecute = true;
            }
            e.Handled = true;
        }
    }
}
