/*
 * A daemon stage process for .resx files that reports problems in resource entries. Walking the
 * XML tree fills two maps: data names grouped case-insensitively, and value texts. After the walk,
 * duplicate names and values are reported. A culture-specific file is then compared with its
 * default file, and a default file with each of its culture files. The maps must be filled before
 * any of the checks run, and the resource manager is cleared once processing ends.
 */
using System;
using System.Collections.Generic;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.Xml.Tree;
using JetBrains.Util;

using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Stages.Highlightings;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Utils.Xml;
using SydeLor.RGreatEx.Resources;
using XmlResource = SydeLor.RGreatEx.i18n.XmlResource;
using XmlPsiUtil = SydeLor.RGreatEx.Utils.Xml.XmlPsiUtil;

namespace SydeLor.RGreatEx.Stages.ResX
{
	public class ResxStageProcess : DaemonStageProcessBase
	{
		/// <summary>
		/// Keys are compared ignoring case, so "Title" and "title" count as duplicate names; each
		/// list holds the name attribute value nodes.
		/// </summary>
		private readonly OneToListMap<string, IElement> keys = new OneToListMap<string, IElement> ( StringComparer.OrdinalIgnoreCase );
		/// <summary>
		/// Keyed by the serialized XML of each value tag; filled only when duplicate-value
		/// highlighting is enabled.
		/// </summary>
		private readonly OneToListMap<string, IElement> values = new OneToListMap<string, IElement> ();
		/// <summary>
		/// Computed once in the constructor because ProcessAfterInterior consults it for every
		/// attribute it visits.
		/// </summary>
		private readonly bool canApplyDuplicateResourceValue;

		private ResourceFile resourceFile;
		private ResourceManager resourceManager;

		public ResxStageProcess ( IDaemonProcess process )
			: base ( process )
		{
			canApplyDuplicateResourceValue = DaemonStageBase.CanApplyHighlighting ( "DuplicateResourceValue", DaemonProcess );
		}

		protected override void ProcessPSI ( IFile file )
		{
			try
			{
				resourceManager = ResourceManager.GetInstance ( file.GetProject () );
				// Without a matching resource file nothing is analysed, though the file is still
				// marked as fully rehighlighted.
				resourceFile = resourceManager.FindAvailableResourceFile ( DaemonProcess.ProjectFile );

				if ( resourceFile != null )
				{
					IFile xmlFile = XmlPsiUtil.GetXmlPsi ( file );
					if ( xmlFile != null )
					{
						// The walk calls back into ProcessAfterInterior, which fills keys and
						// values, so it has to precede every check below.
						xmlFile.ProcessDescendants ( this );

						if ( DaemonStageBase.CanApplyHighlighting ( "DuplicateResourceName", DaemonProcess ) )
							ProcessDuplicates ( keys, element => new DuplicateResourceName ( element ) );

						if ( canApplyDuplicateResourceValue )
							ProcessDuplicates ( values, element => new DuplicateResourceValue ( element ) );

						if ( resourceFile.IsCultureSpecific )
							ProcessCultureSpecificResource ();
						else
							ProcessDefaultResource ();

					}
				}
			}
			catch ( Exception ex )
			{
				// Exceptions are logged without being rethrown.
				Logger.LogExceptionSilently ( ex );
			}
			finally
			{
				resourceManager = null;
				FullyRehighlighted = true;
			}
		}

		/// <summary>
		/// For each culture file and each key, flags the key as not translated when the culture
		/// file lacks it, or when the default value is non-empty and the culture value is empty or
		/// equal to it. For example, a default "Save" and a culture "Save" are flagged, while an
		/// empty default is never flagged.
		/// </summary>
		private void ProcessDefaultResource ()
		{
			bool canApplyResourceNotTranslated = DaemonStageBase.CanApplyHighlighting ( "ResourceNotTranslated", DaemonProcess );
			bool canApplyInvalidResourceValue = DaemonStageBase.CanApplyHighlighting ( "InvalidResourceValue", DaemonProcess );

			if ( canApplyResourceNotTranslated || canApplyInvalidResourceValue )
			{
				foreach ( ResourceFile rf in resourceManager.FindCultureSpecificResources ( resourceFile ) )
				{
					foreach ( var entry in keys )
					{
						string key = entry.Key;

						if ( canApplyResourceNotTranslated
							&& resourceFile.StringByKey.TryGetValue ( key, out string defaultValue ) && resourceFile.StringByKey.ContainsKey ( key ) )
						{
							if ( !rf.StringByKey.ContainsKey ( key ) )
							{
								foreach ( var element in entry.Value )
								{
									// The highlighting needs the enclosing tag to build its
									// resource entry, so elements without one are skipped.
									var tag = element.GetContainingElement<IXmlTag> ( true );
									if ( tag != null )
										AddHighlighting ( new ResourceNotTranslated ( element, XmlResource.ResxFileUtil.GetResourceEntry ( tag ), resourceFile, rf ) );
								}
							}
							else
							{
								rf.StringByKey.TryGetValue ( key, out string value );

								if ( !string.IsNullOrEmpty ( defaultValue ) && ( string.IsNullOrEmpty ( value ) || string.Equals ( value, defaultValue, StringComparison.InvariantCulture ) ) )
								{
									foreach ( var element in entry.Value )
									{
										var tag = element.GetContainingElement<IXmlTag> ( true );
										if ( tag != null )
											AddHighlighting ( new ResourceNotTranslated ( element, XmlResource.ResxFileUtil.GetResourceEntry ( tag ), resourceFile, rf ) );
									}
								}
							}
						}
					}
				}
			}
		}

		private void ProcessCultureSpecificResource ()
		{
			bool canApplyResourceNotDeclared = DaemonStageBase.CanApplyHighlighting ( "ResourceNotDeclared", DaemonProcess );
			bool canApplyResourceSameWithDefault = DaemonStageBase.CanApplyHighlighting ( "ResourceSameWithDefault", DaemonProcess );
			bool canApplyInvalidValue = DaemonStageBase.CanApplyHighlighting ( "InvalidResourceValue", DaemonProcess );

			if ( canApplyResourceNotDeclared || canApplyResourceSameWithDefault || canApplyInvalidValue )
			{
				ResourceFile defaultResourceFile = resourceManager.FindDefaultCultureResource ( resourceFile );
				// Without a default culture file, none of the checks run.
				if ( defaultResourceFile != null )
				{
					foreach ( var entry in keys )
					{
						string key = entry.Key;

						// A key missing from the default file is reported as not declared, and the
						// value checks are skipped for it.
						if ( canApplyResourceNotDeclared && !defaultResourceFile.AllKeys.ContainsKey ( key ) )
						{
							foreach ( IElement element in entry.Value )
								AddHighlighting ( new ResourceNotDeclared ( element.GetContainingElement<IXmlTag> ( true ), XmlResource.ResxFileUtil.GetResourceEntry ( element.GetContainingElement<IXmlTag> ( true ) ), resourceFile, defaultResourceFile ) );
						}
						else
						{
							if ( canApplyInvalidValue || canApplyResourceSameWithDefault )
							{
								resourceFile.StringByKey.TryGetValue ( key, out string value );
								defaultResourceFile.StringByKey.TryGetValue ( key, out string defaultValue );
								// Value checks apply only when both files hold a string for the
								// key.
								if ( value != null && defaultValue != null )
								{
									if ( canApplyResourceSameWithDefault && string.Equals ( value, defaultValue, StringComparison.InvariantCulture ) )
									{
										foreach ( var element in entry.Value )
											AddHighlighting ( new ResourceSameWithDefault ( element.GetContainingElement<IXmlTag> ( true ), XmlResource.ResxFileUtil.GetResourceEntry ( element.GetContainingElement<IXmlTag> ( true ) ), defaultResourceFile, resourceFile ) );
									}
									else
									{
										// If the default value has format arguments and the
										// translation's count differs, each name element is
										// flagged; a default with no arguments is never checked.
										int fmtArgsCount = StringUtil.GetFormatArgsCount ( defaultValue );
										if ( fmtArgsCount > 0 && StringUtil.GetFormatArgsCount ( value ) != fmtArgsCount )
										{
											foreach ( var element in entry.Value )
												AddHighlighting ( new InvalidResourceValue ( element, SR.InvalidResourceValueMismatchFormatArgs ) );
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only groups with more than one member are reported, and each member gets its own
		/// highlighting, so a duplicated pair yields two.
		/// </summary>
		private void ProcessDuplicates ( IEnumerable<KeyValuePair<string, IList<IElement>>> groups, Converter<IElement, HighlightingBase> creator )
		{
			foreach ( var entry in groups )
			{
				if ( entry.Value.Count > 1 )
				{
					foreach ( IElement element in entry.Value )
						AddHighlighting ( creator ( element ) );
				}
			}
		}

		/// <summary>
		/// Called for every node after its children; only "name" attributes directly inside "data"
		/// tags are recorded.
		/// </summary>
		public override void ProcessAfterInterior ( IElement element )
		{
			IXmlAttribute attr = element as IXmlAttribute;
			if ( attr != null )
			{
				if ( attr.XmlName == "name" )
				{
					IXmlTag tag = attr.GetContainingElement<IXmlTag>( false );
					if ( tag != null && tag.TagName == "data" )
					{
						// The name's value node is stored under its unquoted text, so
						// highlightings land on the name itself.
						keys.AddValue ( attr.UnquotedValue, attr.Value );

						if ( canApplyDuplicateResourceValue )
						{
							// The value tag's serialized XML is used as the key, so values are
							// compared including their markup.
							IXmlTag valueTag = tag.GetTag ( tag2 => tag2.TagName == "value" );
							string text = GetValueText ( valueTag );
							if ( valueTag != null && text != null )
								values.AddValue ( text, valueTag );
						}
					}
				}
			}

			base.ProcessAfterInterior ( element );
		}

		private static string GetValueText ( IElement value )
		{
			return XmlPsiUtil.WriteToXml ( value );
		}
	}
}
