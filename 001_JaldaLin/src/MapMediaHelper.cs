/*
 * Offers an action sheet to pick a gallery photo, take a photo (only when capture is supported) or
 * use no background, then copies the chosen photo into the cache directory and asks the native
 * service for a resized copy. The result is the resized file path and the size the service
 * returns. Cancelling, choosing "No background", a picker failure or an empty size all produce
 * (null, Size.Empty).
 */
using System;
using System.Diagnostics;
using System.Drawing;
using Size = System.Drawing.Size;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

namespace JaldaLin;

public static class MapMediaHelper {

    public static async Task<(string, Size)> TakeOrPickPhotoAsync() {
        // true means gallery, false means camera; cancelling the task makes the await below throw,
        // and the catch turns that into an empty result.
        var tcs = new TaskCompletionSource<bool>();
        try {
            var sheet = SelmerelNavigation.Current.CreateActionSheet()
                    .SetTitle("Select background image")
                    .AddCancel(handler: () => {
                        tcs.SetCanceled();
                    })
                    .AddItem("Pick from gallery", () => {
                        tcs.SetResult(true);
                    });
            if (MediaPicker.IsCaptureSupported) {
                sheet.AddItem("Take photo", () => {
                    tcs.SetResult(false);
                });
            }

            sheet.AddItem("No background", () => {
                tcs.SetCanceled();
            });
            sheet.Display();
            // Waits for the sheet choice first, then calls the private overload with that choice.
            var result = await TakeOrPickPhotoAsync(await tcs.Task);
            return result;
        }
        catch {
            // cancel
            return (null, Size.Empty);
        }
    }

    private static async Task<(string, Size)> TakeOrPickPhotoAsync(bool fromGallery) {
        try {
            FileResult result;
            if (fromGallery) {
                result = await MediaPicker.PickPhotoAsync();
            }
            else {
                result = await MediaPicker.CapturePhotoAsync();
            }
            return await LoadPhotoAsync(result);
        }
        catch (Exception) {
            // Picker errors, including the user backing out of the picker, end here and fall
            // through to the empty result.
            Debugger.Break();
        }

        return (null, Size.Empty);
    }

    private static async Task<(string, Size)> LoadPhotoAsync(FileBase photo) {
        if (photo == null) {
            return (null, Size.Empty);
        }

        // save the file into local storage
        var source = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, photo.FileName);
        using (var photoStream = await photo.OpenReadAsync()) {
            using (var fileStream = new System.IO.FileStream(source, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
                await photoStream.CopyToAsync(fileStream);
            }
        }
        var destination =  Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, $"c_{photo.FileName}");
        var data = await SelmerelContainer.Current.Resolve< INativeService>().GetResizedImage(source, 75, destination);
        // An empty size from the native service means resizing produced nothing, so no path is
        // returned.
        var path = data.IsEmpty ? null : destination;
        return (path, data);
    }

}
