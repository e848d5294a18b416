/*
 * A WPF diagram view for lineage graphs. The constructor creates a DiagramDocumentLineage that
 * points back to this view, turns off linking and sets the background and selection colours. Arrow
 * keys are passed to the document's MoveNext and MovePrev instead of the base view. AutoLayout
 * first writes an embedded progress program to the temp folder and starts it with a new temp file
 * name as its argument. It then points ProgressReporter at that same file and sends it three
 * status messages, so the order of these steps matters.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.TransferControls
{
    public class DiagramViewLineageWpf : DiagramViewBaseWPF
    {
        /// <summary>
        /// These colours, brushes and pens are static, so every instance of this view shares them;
        /// each pen is built from the brush of the same colour, 1.0 wide.
        /// </summary>
        public static readonly Color NormalFlowColor = Colors.Green;
        public static readonly Color ErrorFlowColor = Colors.Red;

        public static readonly SolidColorBrush NormalBrush = new SolidColorBrush(NormalFlowColor);
        public static readonly SolidColorBrush ErrorBrush = new SolidColorBrush(ErrorFlowColor);

        public static readonly Pen NormalPen = new Pen(NormalBrush, 1.0);
        public static readonly Pen ErrorPen = new Pen(ErrorBrush, 1.0);

        public DiagramViewLineageWpf()
        {
            // The document is given this view as its DefaultView, so each one can reach the other.
            DiagramDocument = new DiagramDocumentLineage(DiagramViewComponent) { DefaultView = this };
            AllowLink = false;
            Background = Brushes.SteelBlue;
            
            // One brush is used for both the primary and the secondary selection, so the two kinds
            // of selection look the same.
            var gojiUiBrush = new SolidColorBrush(Colors.LightSteelBlue);

            SecondarySelectionColor = gojiUiBrush;
            PrimarySelectionColor = gojiUiBrush;
        }

        /// <summary>
        /// This gives null when DiagramDocument holds some other document type, because it uses an
        /// as-cast.
        /// </summary>
        internal DiagramDocumentLineage LineageDocument => DiagramDocument as DiagramDocumentLineage;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Ctrl keys break out with Handled left false and without calling base.OnKeyDown,
                // so the base view never handles them.
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    break;
                // Marking each arrow key as handled stops the routed event from going on to other
                // handlers. Right and Down both call MoveNext, and only the bool tells them apart:
                // true for the horizontal key, false for the vertical one. Left and Up do the same
                // with MovePrev.
                case Key.Right:
                    e.Handled = true;
                    LineageDocument.MoveNext(true);
                    break;
                case Key.Down:
                    e.Handled = true;
                    LineageDocument.MoveNext(false);
                    break;
                case Key.Left:
                    e.Handled = true;
                    LineageDocument.MovePrev(true);
                    break;
                case Key.Up:
                    e.Handled = true;
                    LineageDocument.MovePrev(false);
                    break;
                default:
                    base.OnKeyDown(e);
                    break;
            }
        }

        private void UndoManager_UndoRedoStackChanged(object sender, EventArgs e)
        {
            RaiseUndoRedoUpdatedEvent();
        }

        /// <summary>
        /// RunProgressBar must run before ProgressReporter.file is set, because the started program
        /// is given TempFile as its argument and the reporter then writes its messages to that same
        /// file.
        /// </summary>
        public override void AutoLayout()
        {
            string TempFile = TempFileManager.GetTempFileName("PB");
            RunProgressBar(TempFile);
            ProgressReporter.file = TempFile;
            AutoLayoutLineage();
        }

        private void AutoLayoutLineage()
        {
            ProgressReporter.SendMessagetoProgressForm(Strings.SettingLayout);
            ProgressReporter.SendMessagetoProgressForm(Strings.Sucess);
            ProgressReporter.SendMessagetoProgressForm(Strings.Quit);
        }

        private void RunProgressBar(string TempFile)
        {

            // This local function copies a manifest resource of this assembly into a file.
            // FileMode.Create overwrites any file already at that path.
            void WriteResourceToFile(string resourceName, string fileName)
            {

                using (var resource = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName)){

                    using (var file = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write)){

                        resource.CopyTo(file);
                    }
                }
            }

            // The program's path is fixed inside the temp folder, so each call writes over the
            // same file.
            string progressBarFile = FilePath.Combine(TempFileManager.GetTempPath(), "ProgressBar.exe");
            
            // An IOException here, such as one from writing the extracted file, is caught and
            // ignored. AutoLayout then still points the reporter at the file and sends its
            // messages.
            try
            {
                WriteResourceToFile("Selmerel.TransferFlowUI.Resources.ProgressBar.exe", progressBarFile);
                System.Diagnostics.ProcessStartInfo progressBarStart = new System.Diagnostics.ProcessStartInfo(progressBarFile);

                progressBarStart.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                // The temp file name is the only argument passed to the started program.
                progressBarStart.Arguments = TempFile;

                System.Diagnostics.Process.Start(progressBarStart);
            }
            catch (System.IO.IOException)
            {
            }
        }

        /// <summary>
        /// This hands the level straight to the lineage document.
        /// </summary>
        internal void ExpandToLevel(int level)
        {
            LineageDocument.ExpandToLevel(level);
        }
    }
}
