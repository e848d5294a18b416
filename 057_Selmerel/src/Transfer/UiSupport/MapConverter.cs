/*
 * Converts a field mapper to another mapper type, or creates a new one, by instantiating the
 * requested type through its parameterless constructor. The destination path is carried over, and
 * so is the source path when both mappers are direct mappers.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer.UiSupport
{
    public class MapConverter
    {
        public static FieldMapperBase ConvertTo(Type mapperType, FieldMapperBase originalMapper)
        {
            // IsSubclassOf is false for FieldMapperBase itself, so asking for the base type also
            // returns null.
            if (!mapperType.IsSubclassOf(typeof(FieldMapperBase)))
            {
                return null;
            }

            // No conversion is needed, so the same instance comes back with its settings
            // untouched.
            if (originalMapper.GetType() == mapperType)
            {
                return originalMapper;
            }

            var newMapper = (FieldMapperBase) Activator.CreateInstance(mapperType);
            newMapper.DestinationFieldPath = originalMapper.DestinationFieldPath;
            // The source path is copied only when both sides are direct mappers and the original
            // has a non-empty path. Otherwise the new mapper keeps whatever default its
            // constructor set.
            if (originalMapper is DirectMapperBase originalDirectMapper && 
                mapperType.IsSubclassOf(typeof(DirectMapperBase)) && 
                !string.IsNullOrEmpty(originalDirectMapper.SourceFieldPath))
            {
                (newMapper as DirectMapperBase).SourceFieldPath = originalDirectMapper.SourceFieldPath;
            }
            
            return newMapper;
        }

        public static FieldMapperBase CreateNewMapper(Type mapType, IMetaObject source, ObjectPath destination)
        {
            var newMapper = (FieldMapperBase) Activator.CreateInstance(mapType);
            newMapper.DestinationFieldPath = destination.ToString();

            return newMapper;
        }
    }
}
