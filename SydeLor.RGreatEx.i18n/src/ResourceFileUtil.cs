/*
 * Reads a culture name from the last extension of a file name and removes it to get the base name
 * of a resource project item. A name counts as a culture name only when a CultureInfo can be built
 * from it.
 */
using System;
using System.IO;
using SydeLor.Annotations;
using JetBrains.ProjectModel;

namespace SydeLor.RGreatEx.i18n {
  /// <summary>
  /// Utility methods for resource files.
  /// </summary>
  public static class ResourceFileUtil {
    #region Public Methods

    [NotNull]
    public static string GetNameWithoutCultureName([NotNull] this IProjectItem projectItem) {
      if (projectItem == null)
        throw new ArgumentNullException("projectItem");
      string fileName = projectItem.Location.NameWithoutExtension;
      // A name that still ends in a culture extension, such as "Strings.de", loses that extension
      // and gives "Strings". A name without one is returned as it is.
      return GetCultureName(fileName) == null
              ? fileName
              : Path.GetFileNameWithoutExtension(fileName);
    }

    [CanBeNull]
    public static string GetCultureName([CanBeNull] string fileName) {
      if (!string.IsNullOrEmpty(fileName)) {
        string extension = (Path.GetExtension(fileName) ?? string.Empty).TrimStart(new[] { '.' });
        if (IsCultureName(extension))
          return extension;
      }
      return null;
    }

    public static bool IsCultureName([CanBeNull] string name) {
      if (string.IsNullOrEmpty(name))
        return false;
      try {
        // Unknown culture names make the CultureInfo constructor throw an ArgumentException, which
        // is turned into false below.
        return System.Globalization.CultureInfo.ReadOnly(new System.Globalization.CultureInfo(name)) != null;
      }
      catch (ArgumentException) {
        return false;
      }
    }
    #endregion
  }
}
