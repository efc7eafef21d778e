/*
 * Opens the shop as a full-screen dialog: Open bundles the product category and optional callbacks
 * into a parameter through ShopDialogItem.CreateParameter, then passes it with a fixed asset path
 * to FullScreenDialog.Open.
 */
using System;
using Jackpot;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;

namespace Penguin.View.Shop
{
    public static class ShopDialog
    {
        /// <summary>
        /// Every optional argument goes unchanged into the parameter, so a null callback or onClose
        /// reaches ShopDialogItem as null.
        /// </summary>
        public static void Open(ProductCategory productCategory, 
                                Action<bool> callback = null,
                                bool isLPResultCloseWithDialog = false,
                                Action onClose = null)
        {
            var parameter = ShopDialogItem.CreateParameter(productCategory, callback, isLPResultCloseWithDialog, onClose);
            FullScreenDialog.Open(AssetPath.ShopDialogItemPathZHS, parameter);
        }
    }
}
