/*
 * Reshapes a generated report layout tree so its layout names, sublayouts and fields follow a
 * user-provided layout tree. AdjustToUserLayout makes two passes over both trees in step. The
 * first pass renames generated layouts to the user's names, pairing them by position in the
 * Children and Referenced lists. The second pass adds missing sublayouts, drops those whose names
 * the user layout lacks, and aligns each non-root layout's fields. The naming pass must run first,
 * because the second pass reuses generated sublayouts by index and removes them by name.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class LayoutAdjuster
{
    public LayoutAdjuster(UdDocument report)
    {
        Report = report;
    }

    /// <summary>
    /// Every ObjectPath is resolved from this report's ReportLayout. ConvertToUserLayout treats
    /// that root specially: its own fields are left alone, and new sublayouts directly under it may
    /// get the master-detail region type.
    /// </summary>
    public UdDocument Report { get; }

    private void AdjustLayoutNames(
        BaseLayout layout,
        BaseLayout providedLayout)
    {
        // The root has no parent and keeps its name; every other layout takes the name of the user
        // layout paired with it.
        if (layout.Parent != null)
        {
            //Change the name of the items in report meta to the user provides name
            var userProvidedLayoutPath = ObjectPath.GetPathForObject(Report.ReportLayout, layout);
            RenameItem(userProvidedLayoutPath, providedLayout.Name);
        }

        // All paired siblings get temporary names before any of them is renamed to a user name.
        // That way, when the recursion below gives each one its user name, that name is no longer
        // held by another sibling.
        GiveTempNamesToLayouts(layout.Children, providedLayout.Children);
        GiveTempNamesToLayouts(layout.Referenced, providedLayout.Referenced);

        // Children are paired by index. Surplus generated children keep their generated names
        // here, and surplus user children are added later by ConvertToUserLayout.
        for (var index = 0; index < providedLayout.Children.Count; index++)
        {
            if (index >= layout.Children.Count)
            {
                break;
            }

            AdjustLayoutNames(layout.Children[index], providedLayout.Children[index]);
        }

        for (var index = 0; index < providedLayout.Referenced.Count; index++)
        {
            if (index >= layout.Referenced.Count)
            {
                break;
            }

            AdjustLayoutNames(layout.Referenced[index], providedLayout.Referenced[index]);
        }
    }

    private void GiveTempNamesToLayouts(
        BaseLayoutList generatedLayouts,
        BaseLayoutList userLayouts)
    {
        // Only positions that exist in both lists are renamed.
        for (var index1 = 0; index1 < userLayouts.Count; index1++)
        {
            if (index1 >= generatedLayouts.Count)
            {
                break;
            }

            var currentLayoutPath = ObjectPath.GetPathForObject(Report.ReportLayout, generatedLayouts[index1]);
            RenameItem(currentLayoutPath, generatedLayouts[index1].Parent.GetUniqueName("temp"));
        }
    }

    private void RenameItem(ObjectPath item, string newName)
    {
        // An element path is resolved through its path without the element, and any other path
        // through its parent. Either way the meta object must be a ReportLayout, or the cast
        // throws.
        var metaObject = item.IsElement ? item.GetPathWithoutElement().Meta : item.GetParentPath().Meta;
        ((ReportLayout)metaObject).RenameMember(item.LastNode.Name, newName);
    }

    //Steps to convert a layout to user layout: 
    //Add all the user provided child layout which there is no already in the generated layout as new layout with name provided by the user
    //Go through every child layout of the generated layout and delete if the generated layout does not exists on the user provided layout
    //Call same function recursively with user provided layout and the updated generated layout
    private void ConvertToUserLayout(
        BaseLayout generatedLayout,
        BaseLayout userLayout)
    {
        for (int i = 0; i < userLayout.Children.Count; i++)
        {
            // AddNewLayout reuses the generated child at the same index, which the naming pass has
            // already renamed. If there is none, it appends a new layout named after the user
            // child.
            var layout = AddNewLayout(userLayout, generatedLayout, i, false);

            ConvertToUserLayout(layout, userLayout.Children[i]);
        }

        // Removal runs after the loop, so children reused or added above survive, and any
        // generated child whose name the user layout lacks is removed.
        generatedLayout.Children.RemoveAll(layout => !userLayout.Children.Contains(layout.Name));

        for (int i = 0; i < userLayout.Referenced.Count; i++)
        {
            var layout = AddNewLayout(userLayout, generatedLayout, i, true);

            ConvertToUserLayout(layout, userLayout.Referenced[i]);
        }

        generatedLayout.Referenced.RemoveAll(layout => !userLayout.Referenced.Contains(layout.Name));

        // it is already defaulted to user layout, and the fields can be changed by the user from the UI 
        if (generatedLayout == Report.ReportLayout || generatedLayout.LayoutMatches(userLayout))
        {
            return;
        }

        // Order matters here. Fields are first added or renamed to the user's spelling and then
        // pruned, so ReorderFields sorts a list holding exactly the user's fields. Only those
        // final names are then made valid.
        AddOrRenameGeneratedFieldNamesToUserProvidedFieldNames(userLayout, generatedLayout);
        ReorderFields(userLayout, generatedLayout);
        SetValidFieldNames(generatedLayout);
    }

    /// <summary>
    /// Only the generated tree is changed; the user layout is only read.
    /// </summary>
    public void AdjustToUserLayout(BaseLayout generatedLayout, BaseLayout userLayout)
    {
        AdjustLayoutNames(generatedLayout, userLayout);
        ConvertToUserLayout(generatedLayout, userLayout);
    }

    private BaseLayout AddNewLayout(BaseLayout userLayout, BaseLayout generatedLayout, int index, bool isReferenced)
    {
        var userProvidedLayouts = isReferenced ? userLayout.Referenced : userLayout.Children;
        var generatedLayouts = isReferenced ? generatedLayout.Referenced : generatedLayout.Children;

        if (index < generatedLayouts.Count)
        {
            return generatedLayouts[index];
        }

        var layout = new ReportLayout()
        {
            Name = userProvidedLayouts[index].Name,
        };

        // A new sublayout gets SubregionMasterDetail only when its parent is the report root and
        // the report has a DataLayout. This holds for Children and Referenced alike.
        if (generatedLayout == Report.ReportLayout && Report.DataLayout != null)
        {
            layout.RegionType = RegionType.SubregionMasterDetail;
        }
        else
        {
            layout.RegionType = RegionType.Subregion;
        }

        generatedLayouts.Add(layout);

        return layout;
    }

    private void AddOrRenameGeneratedFieldNamesToUserProvidedFieldNames(BaseLayout userLayout,
        BaseLayout generatedLayout)
    {
        foreach (BaseField userField in userLayout.Fields)
        {
            var field = generatedLayout.Fields.ToArray().FirstOrDefault(field =>
                string.Equals(field.Name, userField.Name, StringComparison.OrdinalIgnoreCase));

            if (field == null)
            {
                generatedLayout.Fields.Add(new ReportLayoutField()
                    {
                        Name = userField.Name, IsCalculated = false, DataType = userField.DataType
                    }
                );

                continue;
            }

            // Matching above ignores case, so a difference in case alone is fixed here. For
            // example, generated "amount" against user "Amount" is renamed through the report to
            // "Amount".
            if (!field.Name.Equals(userField.Name))
            {
                var path = new ObjectPath(ObjectPath.GetPathForObject(Report.ReportLayout, generatedLayout),
                    field.Name);

                RenameItem(path, userField.Name);
            }
        }

        //Remove unnecessary fields
        generatedLayout.Fields.RemoveAll(field => !userLayout.Fields.Contains(field.Name));
    }

    /// <summary>
    /// Runs after the user names have been applied, so any of them that fails IsValidName is
    /// replaced by the MakeValidName result.
    /// </summary>
    private void SetValidFieldNames(BaseLayout generatedLayout)
    {
        foreach (BaseField field in generatedLayout.Fields)
        {
            if (!global::Selmerel.Core.Common.IsValidName(field.Name, false))
            {
                var path = new ObjectPath(ObjectPath.GetPathForObject(Report.ReportLayout, generatedLayout),
                    field.Name);
                RenameItem(path, global::Selmerel.Core.Common.MakeValidName(field.Name));
            }
        }
    }

    private void ReorderFields(BaseLayout userLayout, BaseLayout generatedLayout)
    {
        // For user position u, any later generated field whose name matches the user field,
        // ignoring case, is moved to u. Example: user [A, B], generated [B, A]. At u=0 the A at
        // index 1 moves to 0, giving [A, B]; at u=1 the scan starts at index 2 and finds nothing.
        for (var userFieldIndex = 0; userFieldIndex < userLayout.Fields.Count; userFieldIndex++)
        {
            var userField = userLayout.Fields[userFieldIndex];

            //No need to check fields before item index, they are already sorted
            for (var generatedIndex = userFieldIndex + 1; generatedIndex < generatedLayout.Fields.Count; generatedIndex++)
            {
                var generatedField = generatedLayout.Fields[generatedIndex];

                if (string.Equals(userField.Name, generatedField.Name, StringComparison.OrdinalIgnoreCase))
                {
                    generatedLayout.Fields.MoveField(generatedIndex, userFieldIndex);
                }
            }
        }
    }
}
