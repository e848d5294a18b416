/*
 * Row view whose binding context is a Peer. It shows the peer's name, network address and
 * Bluetooth address, plus a send button. The button picks a transport from the addresses the peer
 * has and runs the matching command assigned by the owner, passing that address.
 */
using System.Windows.Input;

namespace JaldaLin;

public class PeerView : Grid
{
    /// <summary>
    /// Public fields set by the owner; each receives an address string as its parameter, and if a
    /// command is unset, choosing it does nothing.
    /// </summary>
    public ICommand SendBleCommand, SendUdpCommand;

    public PeerView()
    {
        var nameLabel = new SelmerelLabel().Bind(Label.TextProperty, nameof(Peer.Name));
        var networkLabel = new SelmerelMicroLabel
        {
            HorizontalOptions = LayoutOptions.End
        }.Bind(Label.TextProperty, nameof(Peer.NetworkAddress));
        var bluetoothLabel = new SelmerelMicroLabel
        {
            HorizontalOptions = LayoutOptions.End
        }.Bind(Label.TextProperty, nameof(Peer.BluetoothAddress));
        var sendButton = new SelmerelButton { Padding = new Thickness(SelmerelSizes.StandardHeight, 0) };
        sendButton.Text = ">";
        sendButton.Clicked += SendButtonOnClickedHandler;
        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Auto }
        };
        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = GridLength.Auto },
            new ColumnDefinition { Width = GridLength.Auto }
        };
        // The name and the button span both rows, so the two address labels stack between them.
        Grid.SetRowSpan(nameLabel, 2);
        Grid.SetRowSpan(sendButton, 2);
        this.Children_Add(nameLabel);
        this.Children_Add(networkLabel, 1);
        this.Children_Add(bluetoothLabel, 1, 1);
        this.Children_Add(sendButton, 2);
    }

    private async void SendButtonOnClickedHandler(object sender, EventArgs e)
    {
        // Clicks do nothing until a Peer is bound.
        if (BindingContext is not Peer peer) return;
        var actionSheet = SelmerelNavigation.Current.CreateActionSheet();
        var hasNetwork = !string.IsNullOrEmpty(peer.NetworkAddress);
        var hasBluetooth = !string.IsNullOrEmpty(peer.BluetoothAddress);
        // The user chooses only when both addresses exist; choosing cancel in the sheet sends
        // nothing.
        if (hasNetwork && hasBluetooth)
        {
            actionSheet.AddItem("via Bluetooth", () => SendViaBle(peer));
            actionSheet.AddItem("via Network", () => SendViaNetwork(peer));
            actionSheet.AddCancel();
            await actionSheet.Display();
        }
        else
        {
            // Falls back to Bluetooth whenever there is no network address, even if the Bluetooth
            // address is also empty.
            if (hasNetwork) SendViaNetwork(peer);
            else SendViaBle(peer);
        }
    }

    private void SendViaNetwork(Peer peer) => SendUdpCommand?.Execute(peer.NetworkAddress);
    private void SendViaBle(Peer peer) => SendBleCommand?.Execute(peer.BluetoothAddress);
}
