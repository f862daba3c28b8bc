/*
 * Handles plain resx files only inside their own XML. A usage is mapped to its key by climbing to
 * the enclosing data tag and reading its name attribute, and renaming is allowed only when such a
 * key is found. Generating code, accessors, expressions, element keys and new names is not
 * supported, so those members return false, an empty list or null. The provider is available only
 * when the resource and the code are in exactly the same project.
 */
using System;
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.Xml.Tree;
using JetBrains.Util;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Xml;

using XmlPsiUtil = SydeLor.RGreatEx.Utils.Xml.XmlPsiUtil;
namespace SydeLor.RGreatEx.i18n.XmlResource
{
    public class ResxCodeProvider : ResourceCodeProvider
    {
        public ResxCodeProvider(ResourceProvider resourceProvider)
            : base(resourceProvider)
        {
        }

        public override bool Supported([NotNull] ResourceFile resourceFile)
        {
            if (resourceFile == null)
                throw new ArgumentNullException("resourceFile");

            // Whether a resource file qualifies is decided entirely by ResxFileUtil.IsResxFile.
            return ResxFileUtil.IsResxFile(resourceFile.ProjectFile);
        }

        public override bool CanGetCodeForStrings(ResourceFile file, params IExpression[] strings)
        {
            return false;
        }

        public override IList<ResourceAccessor> GetResourceAccessors(ResourceFile resourceFile,
            string resourceKey)
        {
            return EmptyArray<ResourceAccessor>.Instance;
        }

        public override IExpression CreateExpression(ResourceAccessor accessor,
            IExpression expression)
        {
            return null;
        }

        public override string VerifyResourceName(string name)
        {
            return name;
        }

        public override string GetResourceKey(IDeclaredElement element)
        {
            return null;
        }

        public override string GetNewName(IDeclaredElement element, string newIdentifierName)
        {
            return null;
        }

        public override bool IsAvailable([NotNull] ResourceFile resourceFile,
            [NotNull] IProject codeProject)
        {
            if (resourceFile == null)
                throw new ArgumentNullException("resourceFile");

            if (codeProject == null)
                throw new ArgumentNullException("codeProject");

            var resourceProject = resourceFile.ProjectFile.GetProject();
            // Requires exact project equality, unlike LocalResourceCodeProvider, which compares
            // root projects.
            return Equals(resourceProject, codeProject);
        }

        public override string GetResourceKey([CanBeNull] IElement usage)
        {
            if (usage != null)
            {
                var tag = usage.GetContainingElement<IXmlTagNode>(true);
                // Climbs from the usage through its enclosing tags; for a usage in the value tag
                // of a data tag named "Title", it reaches the data tag and returns "Title".
                while (tag != null)
                {
                    if (StringUtil.EqualsIgnoreCase(tag.NameNode.XmlName, "data"))
                    {
                        var xmlAttribute = XmlPsiUtil.GetAttribute(tag, "name");
                        if (xmlAttribute != null)
                            return xmlAttribute.UnquotedValue;
                        // The first data tag found decides the result, so if it has no name
                        // attribute the search stops with null instead of climbing further.
                        return null;
                    }
                    else
                        tag = tag.GetContainingElement<IXmlTagNode>(false);
                }
            }

            return null;
        }

        public override bool CanRename([CanBeNull] IElement usage)
        {
            // Renaming follows key lookup, so a null usage or one outside any named data tag
            // cannot be renamed.
            return GetResourceKey(usage) != null;
        }

        public override bool CanBeMoreSafely(ResourceFile resourceFile, string resourceKey, IExpression usage)
        {
            return false;
        }
    }
}
