/*
 * A list of name/value properties with lookup by name. Add allows duplicate names, but every
 * lookup and SetValue acts only on the first match.
 */
using System.Collections.Generic;
using System.Linq;

namespace LMObjectsFactoryCommon
{
    public class Property
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class PropertyBag : List<Property>
    {
        public Property FindByName(string name)
        {
            return this.FirstOrDefault(property => property.Name == name);
        }

        public string FindValue(string name)
        {
            Property property = FindByName(name);
            // An absent name yields an empty string, so callers cannot tell absence from a stored
            // empty value.
            return property != null ? property.Value : "";
        }

        public void SetValue(string name, string value)
        {
            Property property = FindByName(name);
            if (property != null)
            {
                property.Value = value;
            }
            else
            {
                Add(new Property { Name = name, Value = value });
            }
        }
    }
}
