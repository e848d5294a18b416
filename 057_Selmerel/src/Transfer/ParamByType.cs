/*
 * Groups parameter infos by their runtime type into ParamByDistinctValue buckets, then flattens
 * all the buckets into one ActionParameterInfo under a localized name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class ParamByType : Dictionary<Type, ParamByDistinctValue>
    {
        public void Add(ParameterInfoBase info)
        {
            var parameterByDistinctValue = Get(info);
            parameterByDistinctValue.Add(info);
        }

        private ParamByDistinctValue Get(ParameterInfoBase info)
        {
            // A bucket is created the first time a type is seen and reused after that.
            if (TryGetValue(info.GetType(), out ParamByDistinctValue list))
                return list;

            var result = new ParamByDistinctValue();
            Add(info.GetType(), result);
            return result;
        }

        public ActionParameterInfo GetList()
        {
            var list = new ActionParameterInfo() { Name = Localization.Localizable.Strings.DistinctParameter };

            // Parameters come out in the dictionary's enumeration order, bucket by bucket.
            foreach (ParameterInfoBase parameterInfo in Values.SelectMany(pbdv => pbdv.Values))
                list.Parameters.Add(parameterInfo);

            return list;
        }
    }
}
