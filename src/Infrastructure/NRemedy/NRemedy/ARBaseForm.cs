/*
 * Remembers which properties a model's setters reported through OnPropertyChanged; since it is a
 * set, repeated assignments of one property count once.
 */
using System.Collections.Generic;

namespace Valravia.PELNELIX.NRemedy
{
    /// <summary>
    /// AR表单模型的基类，记录被赋值的属性，ARProxy只提交这些属性
    /// </summary>
    public abstract class ARBaseForm
    {
        internal readonly HashSet<string> ChangedProperties = new HashSet<string>();

        protected void OnPropertyChanged(string propertyName)
        {
            ChangedProperties.Add(propertyName);
        }
    }
}
