/*
 * Holds the type, start settings and template for an instance. When no template is given and the
 * instance runs in this process, it creates one and disposes only that template, never one passed
 * in.
 */
using System;
using WebSupergoo.TaskGarden.Windows;
using System.Security;

namespace WebSupergoo.TaskGarden.Core {
 sealed class InstanceBase : IDisposable {
  Type type;
  InstanceStartInfo info;
  Template template;
  bool disposeTemplate;

  public InstanceBase(Type x, InstanceStartInfo y, Template z) {
   info = y;
   type = x;
   template = z;

   if (template == null && y.RunIn == RunLocation.ThisProcess) {
    template = new Template();
    disposeTemplate = true;
   }
  }

  public void Dispose() {
   if (disposeTemplate && template != null) template.Dispose();
   GC.SuppressFinalize(this);
  }

  public InstanceStartInfo StartInfo {
   get { return info; }
   set { info = value; }
  }

  public Template Template {
   get { return template; }
  }

  public Type Type {
   get { return type; }
  }
 }
}
