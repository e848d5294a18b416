/*
 * Toggles one command link on a report toolbar. Checked is true when a link with the same command
 * FullName is in the live toolbar collection. Perform removes the link if it is present and
 * inserts it otherwise, then asks the layout viewer to redraw the toolbar. The default link list
 * fixes both where the link is inserted and where group separators fall, so a link shown again
 * returns to its default slot. When the wrapped command is the field verification toggle, its stop
 * link is hidden and shown along with it.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandShowHideToolbarCommand : CommandBaseWPF
    {
        public IUdLayoutViewer UdLayoutViewer { get; set; }

        private readonly ISelmerelBarCommandLink _link;
        private readonly ISelmerelBarCommandLinkCollection _toolbarCommands;
        /// <summary>
        /// Default toolbar order together with its group starts. The constructor argument replaces
        /// it, and this class only reads it.
        /// </summary>
        private readonly List<ISelmerelBarCommandLink> _defaultToolbarLinks = new List<ISelmerelBarCommandLink>();
        private readonly ICommand _command;
        /// <summary>
        /// The stop link is found on first use. While the defaults lack it, it stays null and is
        /// looked up again on each call.
        /// </summary>
        private ISelmerelBarCommandLink _fieldVerificationStopLink;

        /// <summary>
        /// Serves as CommandSet item and must have a parameterless constructor.
        /// </summary>
        public TextReportCommandShowHideToolbarCommand()
        {
            // Values used when the command is created without a toolbar; the toolbar and link
            // fields then stay null.
            Descriptor = Localizable.Commands.Close;
            ToolbarImage = null;
            MenuImage = null;
            IsCheckable = true;
        }

        public TextReportCommandShowHideToolbarCommand(ISelmerelBarCommandLinkCollection toolbarCommands,
                                                       List<ISelmerelBarCommandLink> defaultToolbarLinks, ICommand command,
                                                       ISelmerelBarCommandLink link)
        {
            // Takes the caption and image from the wrapped command, so the toggle looks the same
            // as that command.
            Descriptor = command.Descriptor;
            MenuImage = ToolbarImage = command.ToolbarImage;
            _link = link;
            _toolbarCommands = toolbarCommands;
            _command = command;
            _defaultToolbarLinks = defaultToolbarLinks;
            IsCheckable = true;
        }

        public override bool Visible => false;

        /// <summary>
        /// Links are matched by command FullName, not by reference, so another link for the same
        /// command counts as present.
        /// </summary>
        public override bool Checked => _toolbarCommands.ToArray().Any(item => CompareCommands(_link, item));

        private bool CompareCommands(ISelmerelBarCommandLink command1, ISelmerelBarCommandLink command2)
        {
            return command1.CommandCore.FullName == command2.CommandCore.FullName;
        }

        private void Hide()
        {
            HideLink(_link);

            HideFieldVerificationStop();
        }

        private void HideLink(ISelmerelBarCommandLink commandLink)
        {
            if (commandLink == null)
                return;

            // If no link with the same FullName is on the toolbar, nothing changes.
            var index = _toolbarCommands.ToArray().IndexOf(item => CompareCommands(commandLink, item));
            if (index < 0)
                return;

            _toolbarCommands.RemoveAt(index);

            // After the removal, the link that moved into this index has a new neighbour before
            // it, so its separator is worked out again. At index 0, or past the end, there is no
            // pair to compare.
            if (index > 0 && index < _toolbarCommands.Count)
            {
                _toolbarCommands[index].BeginAGroup =
                    AreInDifferentGroups(_toolbarCommands[index - 1], _toolbarCommands[index]);
            }
        }

        private void Show()
        {
            ShowLink(_link);

            ShowFieldVerificationStop();
        }

        private void ShowLink(ISelmerelBarCommandLink commandLink)
        {
            if (commandLink == null)
                return;

            // The position is the number of default links that come before this one and are on the
            // toolbar now. Example: defaults A, B, C, D and toolbar A, D. Showing C counts only A,
            // so the index is 1 and the toolbar becomes A, C, D.
            int index = 0;
            foreach (var defaultLink in _defaultToolbarLinks)
            {
                if (CompareCommands(defaultLink, commandLink))
                    break;

                if (_toolbarCommands.Any(toolbarLink => CompareCommands(toolbarLink, defaultLink)))
                    index++;
            }

            // The link that will follow the new one gets its separator from a comparison with the
            // new link, before the insert shifts it.
            if (index < _toolbarCommands.Count)
                _toolbarCommands[index].BeginAGroup = AreInDifferentGroups(_toolbarCommands[index], commandLink);

            _toolbarCommands.Insert(index, commandLink);

            // The new link's own separator depends on the link before it. At index 0, its
            // BeginAGroup is left as it is.
            if (index >= 1)
                commandLink.BeginAGroup = AreInDifferentGroups(_toolbarCommands[index - 1], commandLink);
        }

        /// <summary>
        /// Finding whether link1 and link2 are in the different groups or not.
        /// </summary>
        private bool AreInDifferentGroups(ISelmerelBarCommandLink link1, ISelmerelBarCommandLink link2)
        {
            // The flag flips when the first of the two links is found and again at the second. A
            // group start seen while the flag is set means a separator lies between them, and this
            // includes a start on the second link itself. A start on the first link does not
            // count. If only one of the links is in the defaults, any later group start also
            // returns true.
            var pastLink1 = false;

            foreach (var item in _defaultToolbarLinks)
            {
                if (pastLink1 && item.BeginAGroup)
                    return true;

                if (CompareCommands(item, link1) || CompareCommands(item, link2))
                    pastLink1 = !pastLink1;
            }

            return false;
        }

        private ISelmerelBarCommandLink SetFieldVerificationStopLink()
        {
            // A throwaway instance supplies the FullName to look for in the defaults.
            var fieldVerificationStopCommand = new TextReportFieldVerificationCommandStop();

            var index = _defaultToolbarLinks.ToArray().IndexOf(item => item.CommandCore.FullName == fieldVerificationStopCommand.FullName);

            if (index <= -1)
                return null;

            return _defaultToolbarLinks[index];
        }

        private void HideFieldVerificationStop()
        {
            // Only the field verification toggle takes the stop link along with it.
            if (!(_command is TextReportFieldVerificationCommandToggle))
                return;

            if (_fieldVerificationStopLink == null)
                _fieldVerificationStopLink = SetFieldVerificationStopLink();

            HideLink(_fieldVerificationStopLink);
        }

        private void ShowFieldVerificationStop()
        {
            if (!(_command is TextReportFieldVerificationCommandToggle))
                return;

            if (_fieldVerificationStopLink == null)
                _fieldVerificationStopLink = SetFieldVerificationStopLink();

            ShowLink(_fieldVerificationStopLink);
        }

        protected override void Perform()
        {
            // Checked is read before the change, so a link that is shown gets hidden, and a hidden
            // one gets shown.
            if (Checked)
                Hide();
            else
                Show();

            (UdLayoutViewer as ReportLayoutViewerWPF)?.RedrawActiveToolbar();
        }
    }
}
