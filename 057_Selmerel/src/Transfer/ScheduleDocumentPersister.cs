/*
 * Persists NamedSchedule documents under the NamedSchedule element name. Loading first tries the
 * base reader. If that fails with an exception that LegacySchedXmlUpgrader recognises as a legacy
 * date-time overflow, the file is read again as raw text, upgraded, and parsed with LoadXml.
 * Before saving, an empty description is filled in from the file name.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using System.Threading.Tasks;

namespace Selmerel.Transfer
{
    public class ScheduleDocumentPersister : ObjectPersister<NamedSchedule>
    {
        public ScheduleDocumentPersister() : base("NamedSchedule", "NamedSchedule")
        {
        }

        public override NamedSchedule LoadXmlFromFile(string filePath, IFileContext context)
        {
            try
            {
                return base.LoadXmlFromFile(filePath, context);
            }
            catch (Exception ex) when (!string.IsNullOrEmpty(filePath) && LegacySchedXmlUpgrader.IsLegacyDateTimeOverflow(ex))
            {
                using (var stream = CreateReadStream(filePath, context))
                using (var reader = new StreamReader(stream))
                {
                    return LoadXml(LegacySchedXmlUpgrader.Upgrade(reader.ReadToEnd()), filePath);
                }
            }
        }

        public override async Task<NamedSchedule> LoadXmlFromFileAsync(string filePath, IFileContext context)
        {
            try
            {
                return await base.LoadXmlFromFileAsync(filePath, context);
            }
            catch (Exception ex) when (!string.IsNullOrEmpty(filePath) && LegacySchedXmlUpgrader.IsLegacyDateTimeOverflow(ex))
            {
                // Uses the same recovery as the synchronous load, but creates the stream and reads
                // it asynchronously.
                using (var stream = await CreateReadStreamAsync(filePath, context))
                using (var reader = new StreamReader(stream))
                {
                    var body = await reader.ReadToEndAsync();
                    return LoadXml(LegacySchedXmlUpgrader.Upgrade(body), filePath);
                }
            }
        }

        protected override void PerformPreSave(NamedSchedule obj, string filePath)
        {
            if (string.IsNullOrEmpty(obj.Description))
                obj.Description = filePath.GetFileNameWithoutExtension();

            base.PerformPreSave(obj, filePath);
        }

        protected override void PerformPostLoad(NamedSchedule obj, string filePath)
        {
            base.PerformPostLoad(obj, filePath);
        }

        protected override NamedSchedule CreateObject(CPTopObject cpo)
        {
            return new NamedSchedule();
        }
    }
}
