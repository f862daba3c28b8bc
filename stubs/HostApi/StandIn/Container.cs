// Stand-in for the host: the component container. It finds the plug-in's classes by their attributes in the
// plug-in's assemblies, creates them and starts them as the host would; nothing of the plug-in is listed here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using JetBrains.ActionManagement;
using JetBrains.Application;
using JetBrains.ComponentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.TextControl;
using JetBrains.UI.Options;

namespace StandIn
{
  public class Container
  {
    public readonly List<Type> ContextActions = new List<Type>();
    public readonly List<Type> ContextActionDataBuilders = new List<Type>();
    public readonly List<Type> DaemonStages = new List<Type>();
    public readonly List<Type> OptionsPages = new List<Type>();
    private readonly List<object> started = new List<object>();
    private readonly List<Type> types = new List<Type>();

    public static Container Current { get; private set; }

    /// <summary>The plug-in's assemblies: SydeLor*.dll beside the host.</summary>
    public static IEnumerable<Assembly> PlugInAssemblies(string folder)
    {
      return Directory.GetFiles(folder, "SydeLor*.dll").Where(f => !f.EndsWith(".Tests.dll")).OrderBy(f => f, StringComparer.Ordinal).Select(Assembly.LoadFrom);
    }

    /// <summary>Loads the plug-in into a fresh shell: built-in actions, shell components, registrations.</summary>
    public static Container Start(IEnumerable<Assembly> assemblies)
    {
      var container = new Container();
      Current = container;
      SettingsStore.Reload();
      foreach (Assembly assembly in assemblies)
        container.types.AddRange(assembly.GetTypes().Where(t => !t.IsAbstract && t.IsClass));

      // The host's own Rename and Move are placeholders here. They are always enabled and only
      // print a line, whereas the host runs its refactorings.
      foreach (string id in new[] { "Rename", "Move" })
      {
        string action = id;
        ActionManager.Instance.AddAction(new UpdatableAction(action, context => true, context => Console.WriteLine("[host] the host's own {0} runs", action)));
      }

      foreach (Type type in container.With<ActionHandlerAttribute>())
      {
        string id = ((ActionHandlerAttribute) type.GetCustomAttributes(typeof (ActionHandlerAttribute), false)[0]).ActionId;
        if (ActionManager.Instance.GetAction(id) == null)
          ActionManager.Instance.AddAction(new UpdatableAction(id, context => false, context => { }));
        ActionManager.Instance.GetAction(id).AddHandler((IActionHandler) Activator.CreateInstance(type, true));
      }

      foreach (Type type in container.With<LanguageSpecificImplementationAttribute>())
      {
        object service = Activator.CreateInstance(type, true);
        foreach (LanguageSpecificImplementationAttribute attribute in type.GetCustomAttributes(typeof (LanguageSpecificImplementationAttribute), false))
          LanguageSpecific.Instance.Register(attribute.LanguageName, attribute.ServiceType, service);
      }

      container.ContextActions.AddRange(container.With<ContextActionAttribute>());
      container.ContextActionDataBuilders.AddRange(container.With<ContextActionDataBuilderAttribute>());
      container.DaemonStages.AddRange(container.With<DaemonStageAttribute>());
      container.OptionsPages.AddRange(container.With<OptionsPageAttribute>());

      var shellComponents = container.With<ShellComponentImplementationAttribute>().Select(t => Activator.CreateInstance(t, true)).ToList();
      foreach (object component in shellComponents) Shell.Instance.RegisterComponent(component);
      foreach (object component in shellComponents) container.StartComponent(component);
      return container;
    }

    private IEnumerable<Type> With<T>() where T : Attribute
    {
      return types.Where(t => t.GetCustomAttributes(typeof (T), false).Length > 0);
    }

    private void StartComponent(object component)
    {
      Log(component);
      var externalizable = component as IXmlExternalizable;
      if (externalizable != null)
        externalizable.ReadFromXml(SettingsStore.GetElement(ComponentKey(component)));
      var shellComponent = component as IComponent;
      if (shellComponent != null) shellComponent.Init();
      started.Add(component);
    }

    private static string ComponentKey(object component)
    {
      var xml = component as IXmlExternalizableComponent;
      return xml != null && !string.IsNullOrEmpty(xml.TagName) ? xml.TagName : component.GetType().FullName;
    }

    private static void Log(object component)
    {
      Console.Error.WriteLine("[host] component {0}", component.GetType().FullName);
    }

    /// <summary>Opens the solution's components, then each project's (by the project kinds they are for).</summary>
    public void OpenSolution(Solution solution)
    {
      foreach (Type type in With<SolutionComponentImplementationAttribute>())
      {
        object component = Create(type, solution);
        solution.AddComponent(component);
        StartComponent(component);
        var solutionComponent = component as ISolutionComponent;
        if (solutionComponent != null) solutionComponent.AfterSolutionOpened();
      }

      foreach (Project project in solution.Projects)
        foreach (Type type in With<ProjectComponentImplementationAttribute>())
        {
          var kinds = type.GetCustomAttributes(typeof (ProjectComponentInterfaceAttribute), false).Cast<ProjectComponentInterfaceAttribute>().ToList();
          if (kinds.Count > 0 && !kinds.Any(k => (k.ProjectKind & project.ProjectKind) != 0)) continue;
          project.AddComponent(Create(type, project));
        }

      foreach (Project project in solution.Projects)
        foreach (object component in project.AllComponents.ToList())
        {
          StartComponent(component);
          var projectComponent = component as IProjectComponent;
          if (projectComponent != null) projectComponent.AfterProjectOpened();
        }
    }

    private static object Create(Type type, object owner)
    {
      ConstructorInfo constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
        .FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsInstanceOfType(owner));
      return constructor != null ? constructor.Invoke(new[] { owner }) : Activator.CreateInstance(type, true);
    }

    /// <summary>Closes the shell as the host does at exit: the started components are disposed, the last started first.</summary>
    public void Shutdown()
    {
      for (int i = started.Count - 1; i >= 0; i--)
        if (started[i] is IDisposable) ((IDisposable) started[i]).Dispose();
      started.Clear();
    }

    /// <summary>Writes the components that keep XML settings into the settings file.</summary>
    public void SaveSettings()
    {
      foreach (IXmlExternalizable component in started.OfType<IXmlExternalizable>())
      {
        XmlElement element = SettingsStore.GetElement(ComponentKey(component));
        element.RemoveAll();
        element.SetAttribute("name", ComponentKey(component));
        component.WriteToXml(element);
      }
      SettingsStore.Save();
    }
  }
}
