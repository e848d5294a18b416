/*
 * Holds box plot data in DataValues, one double array per field. AddValues fills column 'index' of
 * every field array, one record at a time. AddValuesOfSingleField fills one array from a whole
 * field at once. Raw object arrays for values, categories and samples are kept alongside.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class BoxProperties : PlotPropertiesBase
    {
        public List<double[]> DataValues = new List<double[]>();
        public object[] ValuesData;
        public object[] CategoryData;
        public object[] SamplingData;

        public BoxProperties()
        {
            Title = "Box";
            plotType = PlotType.Box;
        }


        public bool BoxForSingleField {get; set;}

        /// <summary>
        /// This method adds data in jagged array form
        /// </summary>
        public void AddValues(object[] obj, int index)
        {
            // The first call creates one array per element of obj, each sized by RecordCount.
            // RecordCount must therefore be set before the first call, and index must stay below
            // it.
            if (DataValues.Count == 0)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    DataValues.Add(new double[this.RecordCount]);
                }
            }

            // For example, with RecordCount 3, obj {"1.5","2"} and index 0, DataValues becomes
            // [1.5,0,0] and [2,0,0]. A later obj longer than the first has no array for its extra
            // elements.
            for (int i = 0; i < obj.Length; i++)
            {
                double[] previousDoubleArray = DataValues[i];
                // Parsing goes through ToString and double.Parse, so each element must print as a
                // number in the current culture.
                previousDoubleArray[index] = double.Parse(obj[i].ToString());
                DataValues[i] = previousDoubleArray;
            }
        }

        public void AddValuesOfSingleField(object[] obj)
        {
            // The values are written into DataValues[0]. That is the array just added only when
            // the list starts empty.
            DataValues.Add(new double[obj.Length]);

            for (var i = 0; i < obj.Length; i++)
            {
                DataValues[0][i] = double.Parse(obj[i].ToString());
            }
        }
    }
}
