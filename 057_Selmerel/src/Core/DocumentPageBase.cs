/*
 * Holds the HTML head and tail that every documentation page wraps around its body, and a default
 * Generate that emits only those two. The head loads Bootstrap 3, DataTables and Font Awesome
 * styles from public CDNs, plus a local stylesheet given relative to pages two folders deep. The
 * tail loads jQuery and DataTables and adds the scripts for diagram zoom, diagram dragging, tree
 * toggling and sortable tables.
 */
using System.Text;

namespace Selmerel.Core;

public class DocumentPageBase
{
    public const string htmlstart = @"<!DOCTYPE html>
<html lang=""en"">
<head>
<title></title>
<meta charset=""utf-8"">
<meta name = ""viewport"" content=""width=device-width, initial-scale=1"">
<link href = ""https://fonts.googleapis.com/css?family=Open+Sans"" rel=""stylesheet"">
<link rel = ""stylesheet"" href=""https://maxcdn.bootstrapcdn.com/bootstrap/3.4.1/css/bootstrap.min.css"">
<link rel = ""stylesheet"" href=""https://cdn.datatables.net/1.11.3/css/dataTables.bootstrap.min.css"">
<link rel = ""stylesheet"" href=""https://cdnjs.cloudflare.com/ajax/libs/font-awesome/4.0.3/css/font-awesome.css"">
<link rel = ""stylesheet"" href=""../../css/style.css"">
<body>
";

    /// <summary>
    /// The scripts run as the page loads and look up elements that must already exist, so this tail
    /// has to follow the body content. Typing in Zoomlevel calls performZoom(0), which applies the
    /// typed percentage without changing it. The listener is attached only when that input exists.
    /// Pressing the mouse on the diagram binds mousemove, which adds each mouse movement to the
    /// background position. Releasing the button or leaving the diagram unbinds it, and a
    /// double-click resets the position to 0 0.
    /// </summary>
    public const string htmlend = @"<script src=""https://code.jquery.com/jquery-3.5.1.js""></script>
<script src=""https://cdn.datatables.net/1.11.3/js/jquery.dataTables.min.js""></script>
<script src =""https://cdn.datatables.net/1.11.3/js/dataTables.bootstrap.min.js"" ></script>
<script>
      function performZoom(zoom) {
        var number = document.getElementById(""Zoomlevel"").value;
        number= number-zoom;
        document.getElementById(""Zoomlevel"").value = number;
        document.getElementById('datamodelimg').style.backgroundSize = number+""%"";
      }
      const inputHandler = function(e) {
        performZoom(0);
      }
      const source = document.getElementById('Zoomlevel');
      if(source != null){
      source.addEventListener('input', inputHandler);
      source.addEventListener('propertychange', inputHandler);
      }
      $(document).ready(function(){
          var $bg = $('#datamodelimg'),
              origin = {x: 0, y: 0},
              start = {x: 0, y: 0},
              movecontinue = false;
      function move (e){
              var moveby = {
                  x: origin.x - e.clientX,
                  y: origin.y - e.clientY
              };
              if (movecontinue === true) {
                  start.x = start.x - moveby.x;
                  start.y = start.y - moveby.y;
                  $(this).css('background-position', start.x + 'px ' + start.y + 'px');
              }
              origin.x = e.clientX;
              origin.y = e.clientY;
              e.stopPropagation();
              return false;
          }
      function handle (e){
              movecontinue = false;
              $bg.unbind('mousemove', move);
              if (e.type == 'mousedown') {
                  origin.x = e.clientX;
                  origin.y = e.clientY;
                  movecontinue = true;
                  $bg.bind('mousemove', move);
              } else {
                  $(document.body).focus();
              }
          e.stopPropagation();
              return false;
          }
          function reset (){
              start = {x: 0, y: 0};
              $(this).css('backgroundPosition', '0 0');
          }
      $bg.bind('mousedown mouseup mouseleave', handle);
          $bg.bind('dblclick', reset);
      });
      </script>
      <script>
      var toggler = document.getElementsByClassName(""down"");
      var i;
  for (i = 0; i < toggler.length; i++) {
      toggler[i].addEventListener(""click"", function() {
      this.parentElement.querySelector("".nested"").classList.toggle(""active"");
      if(this.src.includes(""right"")){
            this.src=this.src.replace(""arrowsright"", ""arrows"");
      }else{
            this.src=this.src.replace(""arrows"", ""arrowsright"");
      }
  });
  }
$(document).ready(function () {
$('.dw-table').DataTable();
});
</script>
</body>
</html>";
    /// <summary>
    /// Produces a page with no body content, and IsTechnical is not used here. Subclasses put their
    /// content between htmlstart and htmlend.
    /// </summary>
    public virtual StringBuilder Generate(bool IsTechnical)
    {
        StringBuilder sb = new StringBuilder(string.Empty);
        sb.Append(htmlstart);
        sb.Append(htmlend);
        return sb;
    }
}
