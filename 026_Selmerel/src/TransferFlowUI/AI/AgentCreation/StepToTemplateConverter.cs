/*
 * Turns an AgentCreationStep value into a new view instance for that step, so a binding on the
 * current step swaps the page shown. Every call builds a fresh view. Null, non-step values and
 * unlisted steps all fall back to the welcome dashboard. Because ProvideValue returns the object
 * itself, XAML can use the converter inline as a markup extension.
 */
using Selmerel.TransferFlowUI.AI.AgentCreation.Models;
using Selmerel.TransferFlowUI.AI.AgentCreation.Views;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Selmerel.TransferFlowUI.AI.AgentCreation
{
    public class StepToTemplateConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AgentCreationStep step)
            {
                // For example, SelectTools yields a new SelectToolsView.
                return step switch
                {
                    AgentCreationStep.Welcome => new WelcomeDashboardView(),
                    AgentCreationStep.WelcomeLite => new WelcomeDashboardLiteView(),
                    AgentCreationStep.DescribeTasks => new DescribeTasksView(),
                    AgentCreationStep.SelectTools => new SelectToolsView(),
                    AgentCreationStep.SelectTemplates => new SelectTemplatesView(),
                    AgentCreationStep.GeneratingTemplate => new GeneratingTemplateView(),
                    _ => new WelcomeDashboardView()
                };
            }

            // Reached for null or any value that is not an AgentCreationStep.
            return new WelcomeDashboardView();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always throws, so bindings using this converter must be one-way.
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The extension object itself serves as the converter instance.
            return this;
        }
    }
}
