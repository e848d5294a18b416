using System.Collections.Generic;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Usage instructions for each hardcoded transformation template.
/// This file stores template-specific instructions that get loaded at runtime
/// when templates are instantiated in the transfer flow configuration system.
/// </summary>
public static class HardcodedTemplateInstructions
{
    /// <summary>
    /// Dictionary containing usage instructions for transformation templates
    /// Key: Template name (e.g., "DatabaseSource")
    /// Value: Human-readable instructions for configuring and using the template
    /// </summary>
    public static readonly Dictionary<string, string> Instructions = new()
    {
        { "DatabaseSource", @"
Steps: 1)Configure database connection 2) configure other properties.  Most importantly the table name 3)Map fields.
Guidelines:
The Database Source transformation allows you to read data from various database systems.

            Configuration:
            1) Set the Shared Connection Name to the name of the shared connection you want to use.  
                 This can come from the flow, the project, or the catalog.  You can use SetActionSharedConnectionName to do this.

            2) Set properties:
               -At least set the Table Name.  Only after you set the table name will the layout be available for mapping.

            3) Map fields:
               
            " },
        {
            "DBLookup",
            @"
Steps: 1)Configure database connection 2)Configure lookup properties 3)Map lookup fields.
Guidelines:
The Database Lookup transformation allows you to look up values from a database table based on matching keys.

            Configuration:
            1) Set the Shared Connection Name to the name of the shared connection you want to use.
               This can come from the flow, the project, or the catalog. You can use SetActionSharedConnectionName to do this.

            2) Set properties:
               - Set the Lookup Table Name where data will be queried
               - Configure Lookup Type:
                 * First Match: Returns the first matching record
                 * All Matches: Returns all matching records
                 * No Match: Returns records that don't have matches
               - Set Cache Options for better performance
               - Configure Error Handling options

            3) Map fields:
               - Map the key fields from the source to the corresponding fields in the lookup table
               - Map the lookup fields you want to retrieve from the database
               - Ensure data types match between source and lookup table fields

            Best Practices:
            - Use First Match when you expect unique matches
            - Enable caching for frequently accessed lookup tables
           
            "
        },
        { "DatabaseDest", @"
Steps: 1)Configure database connection 2)Configure other properties.  Most importantly the table name 3)Map into layout fields.
Guidelines:
The Database Destination transformation allows you to write data to various database systems.

            Configuration:
            1) Set the Shared Connection Name to the name of the shared connection you want to use.
               This can come from the flow, the project, or the catalog. You can use SetActionSharedConnectionName to do this.

            2) Set properties:
               - Set the Table Name where data will be written
               - Configure Write Mode (Insert, Update, Upsert, or Delete)
               - Set Batch Size for optimal performance
               - Configure Error Handling options

            3) Map fields:
               - Map source fields to target database columns
               - For Update/Upsert modes, specify key fields for matching records

            Best Practices:
            - Use appropriate batch sizes based on your data volume
            - Consider using Upsert mode when you're unsure if records exist
            " },
        { "Denormalize", @"
Steps: 1)Add layout fields (Do not call InsertActionAfterInDataflow), it will give you the wrong layout. 2)Configure Properties 3) Map.
Guidelines:
The Layout of should match the layout of the layout you are trying to get to, not the layout being transformed. 

            There is a special input node called PivotAndKeys.  The fields from the source that are keys (or identifiers) should be mapped here.  
There is special field called PivotValue.  You should map the field from the source being pivoted here.
            Mapping groups will have the prefix Input_ (e.g. Input_A) where A is the driver field value of the pivot field.
Each mapping group should have a different field mapped to the field that is being transposed.
                For example, if field 'pivoter' has values 'A','B', and 'C', then mapping groups Input_A, Input_B, and Input_C
                will be created.  Each mapping group will have an identical layout of A,B, and C elements.  The field 'transposee' will then
map to field 'A' in Input_A, 'B' in Input_B, etc...
            " },
        { "Route", @"
Steps: 1)Create layout by mapping into the input 2)Configure routing conditions 3)Map fields from output ports.
Guidelines:
The Route transformation allows you to direct data records to different output ports based on specified conditions.

            Configuration:
            1) First, create the layout by mapping source fields into the input port of the Route transformation.
               This establishes the data structure that will be available for routing conditions.

            2) Add routing conditions using ModifyAction with PropertyModifications:
               - Use AddRouteCondition to create new routing conditions
               - Each condition should have a unique name and expression
               - Conditions are evaluated in order, and the first matching condition determines the output port

            Example of adding conditions:
            ```csharp
            var propertyModifications = new PropertyModification[]
            {
                new PropertyModification { PropertyPath = ""Conditions[0].Description"", Value = ""HighValue"" },
                new PropertyModification { PropertyPath = ""Conditions[0].ExpressionText"", Value = ""Amount > 1000"" },
                new PropertyModification { PropertyPath = ""Conditions[1].Description"", Value = ""MediumValue"" },
                new PropertyModification { PropertyPath = ""Conditions[1].ExpressionText"", Value = ""Amount > 500 AND Amount <= 1000"" },
                new PropertyModification { PropertyPath = ""Conditions[2].Description"", Value = ""LowValue"" },
                new PropertyModification { PropertyPath = ""Conditions[2].ExpressionText"", Value = ""Amount <= 500"" }
            };
            ```

            3) Map fields from output ports:
               - Map fields from the appropriate output ports to downstream transformations
               - Each output port corresponds to a routing condition
               - Records that don't match any condition go to the default output port

            Best Practices:
            - Always create the layout first by mapping into the input
            - Use descriptive condition names
            - Ensure conditions are mutually exclusive when possible
            - Test conditions with sample data to verify routing logic
            - Consider the order of conditions as they are evaluated sequentially
            " },
        { "Normalize", @"
Steps: 1)Add layout fields 2)Configure Properties 3) Map.
Guidelines:
The Layout should match the target normalized structure you want to achieve.  You don't set define fields during configuration.  
The number of mapping groups (i.e. rows created) will be determined by the property set in configuration.

            The transformation requires identifying:
            1) Key fields that will remain constant across normalized rows
            2) Fields that will be pivoted into rows
            3) The value field that will be populated for each pivoted row

            Mapping should be done by:
            1) Mapping key fields to their corresponding target fields
            2) Mapping the value field to the target value field
            3) The pivot field values will automatically create new rows in the output

            Example: If you have columns [ID, Name, Q1_Sales, Q2_Sales, Q3_Sales, Q4_Sales]
            And want to normalize to [ID, Name, Quarter, Sales]
            - Map ID and Name as key fields
            - Map Q1_Sales, Q2_Sales, etc. to the Sales field
            - The Quarter field will be automatically populated with the corresponding quarter value
            " },
        { "Join", @"
Steps: 1)AutoMap the two incoming data sources 2)Configure Properties.
Guidelines:
The Join transformation combines data from multiple sources based on matching keys.

            Configuration:
            1) Join Type: Choose the type of join (Inner, LeftOuter, RightOuter, FullOuter)
            2) Join Keys: Define the fields to join on from both sources.  They cannot be the same field.  
            If both sources have the same field, the AutoMap operation will have given one the _1 suffix.  
            That is a good guess for the join key.
            3) Sort Options: Configure whether to sort inputs before joining.  Most likely you will need to sort select this option
            if the data is not already sorted.  Do not add a sort action before the join if you can use this option.       
            " },
        { "FileLookup", @"
Steps: 1)Configure the lookup file path 2)Configure Properties 3)Map the lookup fields.
Guidelines:
The File Lookup transformation allows you to look up values from a reference file based on matching keys.
You must configure the lookup first for the layout to be available for mapping.

            Configuration:
            1) Source File Type: Either delimited or Excel
            2) Lookup File: Specify the path to the reference file containing the lookup data
            3) Lookup Type: Choose between:
               - First Match: Returns the first matching record
               - All Matches: Returns all matching records
               - No Match: Returns records that don't have matches
            4) Cache Options: Configure whether to cache the lookup file in memory for better performance
            5) Error Handling: Set how to handle lookup failures (Continue, Stop, or Log)

            Mapping:
            1) Map the key fields from the source to the corresponding fields in the lookup file
            2) Map the lookup fields you want to retrieve from the reference file
            3) Ensure the data types of the key fields match between source and lookup file

            Best Practices:
            - Use First Match when you expect unique matches
            - Use All Matches when you need to retrieve multiple matching records
            - Enable caching for frequently accessed lookup files
            - Consider sorting the lookup file if using All Matches option
            " },
        {
            "DataQualityRule",
            @"
Steps: 1)Add layout fields 2)Configure Properties 3)Add validation rules.
Guidelines:
The Data Quality Rules transformation validates incoming data records against specified quality checks.
When a rule fails, an error message is attached to the data record which can be used in downstream transformations.

            Configuration:
            1) Meta Object Builder:
               - Add or remove fields in the field layout
               - Select data types
               - Quick tip: Drag and drop the Output port of another object to replicate its layout

            2) Data Quality Rules:
               - Click '+' to create a new rule
               - Description: Name of the rule
               - Attach Rule to Field: Select which field will be returned in the transfer Profile if the rule fails
               - Expression: Enter the validation expression (must return a boolean value)
               - Compile: Check for syntax errors
               - Show Message: Custom message displayed when validation fails
               - Active: Toggle to enable/disable the rule
               - Do not process record if rule fails:
                 * If checked: Failed records are filtered out
                 * If unchecked: Failed records get 'Warning' status but continue processing

            Best Practices:
            - Give rules descriptive names
            - Write clear error messages
            - Test rules with sample data
            - Use the Expression Builder for complex rules
            - Consider the impact of failed records on your workflow

            Example Expression: LTV > 60 and LTV <= 80
            "
        },
        { "ListLookup", @"
Steps: 1)Configure lookup list items using ModifyAction with PropertyModifications 2)Map the Value field.
Guidelines:
The List Lookup transformation allows you to look up values from a predefined list of items based on matching keys.
This is useful for simple lookups where you have a small, static set of reference data.

            Configuration:
            1) Configure Lookup List Items using ModifyAction with PropertyModifications:
               - You can set multiple items in a single ModifyAction call

            Example of adding lookup items:
            var propertyModifications = new PropertyModification[]
            {
                new PropertyModification { PropertyPath = ""LookupList[0].IncomingValue"", Value = ""NY"" },
                new PropertyModification { PropertyPath = ""LookupList[0].OurValue"", Value = ""New York"" },
                new PropertyModification { PropertyPath = ""LookupList[1].IncomingValue"", Value = ""CA"" },
                new PropertyModification { PropertyPath = ""LookupList[1].OurValue"", Value = ""California"" }
            };

            

            2) Map the Value Field:
               - The Value field serves as both input and output
               - Map the source field containing the lookup key to the Value field
               - The Value field will contain the lookup result after processing

            Best Practices:
            - Use FirstMatch when you expect unique matches
            - Use AllMatches when you need to retrieve multiple matching records
            - Keep lookup lists manageable in size (typically under 1000 items)
                        
            
            And input field 'StateCode' contains 'NY', the Value field will contain 'New York' after processing
            "
        },
        { "Expression", @"
Steps: 1)Add layout fields for the output 2)Map fields 3)Configure expressions.
Guidelines:
The Expression transformation allows you to create calculated fields and perform data transformations using expressions.
You can create new fields or modify existing ones based on mathematical, string, date, or logical operations.

            Configuration:
            1) Add Layout Fields:
               - Method 1: Use the Meta Object Builder to manually add new fields to the output layout
               - Method 2: Use AutoMap to automatically create the layout from source fields
               - Set appropriate data types for the calculated fields
               - You can also modify existing fields if needed

            2) Map Fields:
               - Map source fields that will be used in expressions

            3) Configure Expressions:
               - Set expressions for calculated fields using ModifyAction with PropertyModifications
               
               Example of setting an expression:
               ```csharp
               var propertyModifications = new PropertyModification[]
               {
                   new PropertyModification { PropertyPath = ""Layout.Fields[0].Expression"", Value = ""FirstName + ' ' + LastName"" },
                   new PropertyModification { PropertyPath = ""Layout.Fields[1].Expression"", Value = ""If(Amount > 1000, 'High', 'Low')"" }
               };
               ```

            " }
    };
}
