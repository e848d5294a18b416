/*
 * Product image for one light, refreshed from the light's product key, Bluetooth power and
 * selection state.
 */
namespace JaldaLin;

public class LightImageView : ProductImageView
{
    public LightImageView(bool inputTransparent) : base(inputTransparent)
    {
        AutomationId = "light_item_image";
    }

    public void Update(ILight light)
    {
        ProdKey = new ProductKey(light.ProdId, light.HwRev);

        IsConnected = light.BluetoothPowered;
        IsSelected = light.IsSelected;

        // Bluetooth capability is decided from the product key alone, through ProductId.IsEsp32.
        CanBluetooth = ProductId.IsEsp32(ProdKey);
    }
}
