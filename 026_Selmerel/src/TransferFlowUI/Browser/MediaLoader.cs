/*
 * Holds JavaScript snippets that make images in a NativeWebView page load again, and runs them
 * through InvokeScript. HandleCloudStepsPageAsync injects the reload script, waits two seconds,
 * then calls CheckAndRetryMediaLoadingAsync, which waits three more seconds before running the
 * image count script, so the check starts about five seconds after the call. The optimisation
 * script is not run here but returned to the caller for injection. Each async method catches and
 * discards all exceptions, so a failed script call or delay never reaches the caller.
 */
using System;
using System.Threading.Tasks;
using AvaloniaUI.WebView;

namespace Selmerel.TransferFlowUI.Browser;

public class MediaLoader
{
    /// <summary>
    /// Raises the resource timing buffer to 1000 entries when the API exists, then for each img
    /// whose src contains .gif clears the src and restores it 100 ms later so the image is loaded
    /// again.
    /// </summary>
    private const string BrowserOptimizationScript = @"
        if (window.performance && window.performance.setResourceTimingBufferSize) {
            window.performance.setResourceTimingBufferSize(1000);
        }
        
        var images = document.querySelectorAll('img');
        images.forEach(function(img) {
            if (img.src.toLowerCase().includes('.gif')) {
                var originalSrc = img.src;
                img.src = '';
                setTimeout(function() {
                    img.src = originalSrc;
                }, 100);
            }
        });
    ";

    /// <summary>
    /// Runs at once if the page has finished loading, else on the load event. Each img with a src
    /// gets a cb timestamp parameter, using &amp; when the URL already has a ? (a.png becomes
    /// a.png?cb=&lt;ms&gt;, a.png?x=1 becomes a.png?x=1&amp;cb=&lt;ms&gt;); on error it retries
    /// after 500 ms with retry=1 added. An IntersectionObserver with a 10% threshold reassigns each
    /// image's src to itself when it comes into view.
    /// </summary>
    private const string CloudstepsFixScript = @"
        (function() {
            if (document.readyState === 'complete') {
                fixCloudStepsMedia();
            } else {
                window.addEventListener('load', fixCloudStepsMedia);
            }
            
            function fixCloudStepsMedia() {
                var images = document.querySelectorAll('img');
                images.forEach(function(img) {
                    img.onerror = null;
                    
                    if (img.src) {
                        var originalSrc = img.src;
                        var separator = originalSrc.includes('?') ? '&' : '?';
                        img.src = originalSrc + separator + 'cb=' + Date.now();
                        
                        img.onerror = function() {
                            console.log('CloudSteps image failed:', originalSrc);
                            setTimeout(function() {
                                img.src = originalSrc + separator + 'cb=' + Date.now() + '&retry=1';
                            }, 500);
                        };
                    }
                });
                
                if (window.IntersectionObserver) {
                    var observer = new IntersectionObserver(function(entries) {
                        entries.forEach(function(entry) {
                            if (entry.isIntersecting) {
                                var img = entry.target;
                                if (img.tagName === 'IMG' && img.src) {
                                    img.src = img.src;
                                }
                            }
                        });
                    }, { threshold: 0.1 });
                    
                    images.forEach(function(img) {
                        observer.observe(img);
                    });
                }
            }
        })();
    ";

    /// <summary>
    /// Returns the count of all images, of images whose src contains gif in any case, and of images
    /// not complete or with zero natural width, plus the URLs of the last two groups.
    /// </summary>
    private const string MediaCheckScript = @"
        (function() {
            var images = document.querySelectorAll('img');
            var gifs = Array.from(images).filter(img => 
                img.src.toLowerCase().includes('.gif') || 
                img.src.toLowerCase().includes('gif')
            );
            
            var brokenImages = Array.from(images).filter(img => 
                img.complete === false || img.naturalWidth === 0
            );
            
            return {
                totalImages: images.length,
                gifCount: gifs.length,
                brokenCount: brokenImages.length,
                gifUrls: gifs.map(img => img.src),
                brokenUrls: brokenImages.map(img => img.src)
            };
        })();
    ";

    public string GetBrowserOptimizationScript()
    {
        return BrowserOptimizationScript;
    }

    public async Task HandleCloudStepsPageAsync(NativeWebView browser)
    {
        try
        {
            await browser.InvokeScript(CloudstepsFixScript);
            // Gives the reload script two seconds before the check begins.
            await Task.Delay(2000);
            await CheckAndRetryMediaLoadingAsync(browser);
        }
        catch (Exception)
        {
        }
    }

    public async Task CheckAndRetryMediaLoadingAsync(NativeWebView browser)
    {
        try
        {
            // Waits three seconds before counting, also when called directly rather than from
            // HandleCloudStepsPageAsync.
            await Task.Delay(3000);
            await browser.InvokeScript(MediaCheckScript);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Same cache-busting reload as the CloudSteps script, but with a t parameter and a 1000 ms
    /// retry, applied immediately; it also hides the body, reads offsetHeight to force a layout and
    /// shows the body again, and its observer uses the default threshold.
    /// </summary>
    private async Task FixBrokenImagesAsync(NativeWebView browser)
    {
        try
        {
            await browser.InvokeScript(@"
                (function() {
                    var images = document.querySelectorAll('img');
                    images.forEach(function(img) {
                        if (img.src) {
                            var originalSrc = img.src;
                            var separator = originalSrc.includes('?') ? '&' : '?';
                            img.src = originalSrc + separator + 't=' + Date.now();
                            
                            img.onerror = function() {
                                console.log('Image failed to load:', originalSrc);
                                setTimeout(function() {
                                    img.src = originalSrc + separator + 't=' + Date.now() + '&retry=1';
                                }, 1000);
                            };
                        }
                    });
                    
                    document.body.style.display = 'none';
                    document.body.offsetHeight;
                    document.body.style.display = '';
                    
                    if (window.IntersectionObserver) {
                        var observer = new IntersectionObserver(function(entries) {
                            entries.forEach(function(entry) {
                                if (entry.isIntersecting && entry.target.tagName === 'IMG') {
                                    entry.target.src = entry.target.src;
                                }
                            });
                        });
                        
                        images.forEach(function(img) {
                            observer.observe(img);
                        });
                    }
                })();
            ");
        }
        catch (Exception)
        {
        }
    }
}
