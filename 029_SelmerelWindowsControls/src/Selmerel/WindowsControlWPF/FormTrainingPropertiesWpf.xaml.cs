/*
 * Shows a list of training requests as an HTML page in an embedded web view, with a table and two
 * line charts. The constructor creates the browser control and adds it to the holder panel defined
 * in XAML. It then loads a page whose script embeds the given text directly as JavaScript.
 */
using Selmerel.BaseControls;

namespace Selmerel.WindowsControlWPF;

public partial class FormTrainingPropertiesWpf : BaseWindowWpf
{
    private WebViewBrowserControlWPF _browserControl;

    /// <summary>
    /// trainingRequests is pasted unescaped into the script, so it must be a JSON array literal
    /// whose objects carry the fields that the table and the charts read.
    /// </summary>
    public FormTrainingPropertiesWpf(string trainingRequests)
    {
        InitializeComponent();
        // Runs after InitializeComponent because BrowserControlHolder comes from the XAML, and
        // before loading because the page is handed to this control.
        InitializeBrowserControl();
        LoadTrainingPropertiesHtml(trainingRequests);
    }

    private void InitializeBrowserControl()
    {
        _browserControl = new WebViewBrowserControlWPF
        {
            Name = "browserControl",
            ShowTitle = false
        };

        BrowserControlHolder.Children.Add(_browserControl);
    }

    /// <summary>
    /// Both charts plot one point per request in array order, with the y axis starting at zero. The
    /// learning_rate and num_epochs values are taken straight from the objects without conversion.
    /// </summary>
    private void LoadTrainingPropertiesHtml(string trainingRequests)
    {
        // In this verbatim interpolated string, doubled braces become single braces in the page,
        // so ${{i + 1}} turns into the JavaScript template ${i + 1}, which labels the points
        // Training 1, Training 2 and so on. Each row reads id, LLMType, Name, Model_Path,
        // learning_rate, num_epochs, batch_size, load_in_8bit and OverWriteWeights, plus the
        // data_files of every entry in datasets joined with commas. Work waits for
        // DOMContentLoaded so the table body and the canvases exist. The table is filled before
        // the charts, so it still appears if Chart.js, fetched from a remote host, fails to load.
        var htmlContent = $@"
<!DOCTYPE html>
<html>
<head>
    <title>Training Data Overview</title>
    <script src='https://cdn.jsdelivr.net/npm/chart.js'></script>
    <link rel='stylesheet' href='https://fonts.googleapis.com/css2?family=Open+Sans:wght@400;600&display=swap'>
    <style>
        body {{
            font-family: 'Open Sans', sans-serif;
            background-color: #f9f9f9;
            color: #333;
            margin: 0;
            padding: 20px;
        }}
        h1, h2 {{
            color: #0056b3;
        }}
        table {{
            width: 100%;
            border-collapse: collapse;
            margin-top: 20px;
            background-color: #fff;
        }}
        th, td {{
            border: 1px solid #ddd;
            padding: 12px;
            text-align: left;
        }}
        th {{
            background-color: #F4831F;
            color: black;
            font-weight: 1000;
        }}
        tbody tr:nth-child(even) {{
            background-color: #f2f2f2;
        }}
        tbody tr:hover {{
            background-color: #ddd;
        }}
    </style>
</head>
<body>
    <h1>Training Data Overview</h1>
    <table id='trainingDataTable'>
        <thead>
            <tr>
                <th>ID</th>
                <th>LLM Type</th>
                <th>Name</th>
                <th>Model Path</th>
                <th>Learning Rate</th>
                <th>Epochs</th>
                <th>Batch Size</th>
                <th>Load In 8bit</th>
                <th>Overwrite Weights</th>
                <th>Dataset</th>
            </tr>
        </thead>
        <tbody>
            <!-- Data will be populated here -->
        </tbody>
    </table>

    <h2>Charts</h2>
    <canvas id='learningRateChart' width='400' height='200'></canvas>
    <canvas id='numEpochsChart' width='400' height='200'></canvas>

    <script>
        const trainingData = {trainingRequests};

        function populateTable(trainingData) {{
            const tableBody = document.getElementById('trainingDataTable').getElementsByTagName('tbody')[0];
            trainingData.forEach(data => {{
                const row = tableBody.insertRow();
                row.insertCell(0).innerText = data.id;
                row.insertCell(1).innerText = data.LLMType;
                row.insertCell(2).innerText = data.Name;
                row.insertCell(3).innerText = data.Model_Path;
                row.insertCell(4).innerText = data.learning_rate;
                row.insertCell(5).innerText = data.num_epochs;
                row.insertCell(6).innerText = data.batch_size;
                row.insertCell(7).innerText = data.load_in_8bit;
                row.insertCell(8).innerText = data.OverWriteWeights;
                row.insertCell(9).innerText = data.datasets.map(dataset => dataset.data_files).join(', ');
            }});
        }}

        function createChart(ctx, data, label) {{
            new Chart(ctx, {{
                type: 'line',
                data: {{
                    labels: data.map((d, i) => `Training ${{i + 1}}`),
                    datasets: [{{
                        label: label,
                        data: data,
                        borderColor: '#F4831F',
                        backgroundColor: 'rgba(244, 131, 31, 0.2)',
                        borderWidth: 1
                    }}]
                }},
                options: {{
                    scales: {{
                        y: {{
                            beginAtZero: true
                        }}
                    }}
                }}
            }});
        }}

        document.addEventListener('DOMContentLoaded', () => {{
            populateTable(trainingData);

            const learningRates = trainingData.map(d => d.learning_rate);
            const numEpochs = trainingData.map(d => d.num_epochs);

            const learningRateCtx = document.getElementById('learningRateChart').getContext('2d');
            createChart(learningRateCtx, learningRates, 'Learning Rate');

            const numEpochsCtx = document.getElementById('numEpochsChart').getContext('2d');
            createChart(numEpochsCtx, numEpochs, 'Number of Epochs');
        }});
    </script>
</body>
</html>
";

        _browserControl.LoadHtmlContent(htmlContent);
    }
}
