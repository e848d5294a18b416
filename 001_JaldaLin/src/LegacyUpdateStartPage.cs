/*
 * Shows the first legacy update page: one tile per product eligible for legacy non-talkback
 * update. A click routes either to hardware-revision selection or straight to version choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    /// <summary>
    /// First page of legacy update.
    /// </summary>
    public class LegacyUpdateStartPage : SelmerelPage
    {
        public LegacyUpdateStartPage()
        {
            Title = Localization.Current.sidebar_update_lights;

            var description = new SelmerelLabel
            {
                Text = Localization.Current.lights_update_legacy_description,
            };
            var targets = GetProductTargets();
            var targetGrid = new TargetGrid();
            targetGrid.LoadData(targets, false);
            targetGrid.TileClicked += ProductClickedHandler;
            var stack = new StackLayout
            {
                Padding = SelmerelSizes.EditorPadding,
                Children =
                {
                    description,
                    targetGrid,
                }
            };
            SetScrollContent(stack);
        }

        private IEnumerable<ITarget> GetProductTargets()
        {
            // Duplicates are removed with ProductComparer before ordering by Type, and each tile
            // is created from the product's ProdId but shows the product's own name.
            var products = ProductRepository.GetProductsForLegacyNonTalkbackUpdate()
                .Distinct(new ProductComparer())
                .OrderBy(product => product.Type);
            var list = new List<ITarget>();
            foreach (var product in products)
            {
                var target = TargetFactory.Create(TargetTypes.Product, product.Key.ProdId);
                target.Name = product.Name;
                list.Add(target);
            }
            return list;
        }

        private void ProductClickedHandler(ITarget target)
        {
            // Fetches all products that share the tile's ProdId, excluding Voll4 platform ones. If
            // more than one remains, the user picks a hardware revision first; exactly one goes
            // straight to LegacyUpdateLoadPage's version sheet.
            var products = ProductRepository.GetProducts(target.ProdId)
                .Where(p => p.Platform != ProductPlatform.Voll4);
            if (products.Count() > 1)
            {
                var page = new LegacyUpdateHwRevSelectPage(products);
                SelmerelNavigation.Current.PushAsync(page);
            }
            else
            {
                LegacyUpdateLoadPage.PushForProduct(products.First());
            }
        }
    }
}
