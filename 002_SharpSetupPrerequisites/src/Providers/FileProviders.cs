using System;

namespace SharpSetup.Prerequisites.Providers
{
  /// <summary>
  /// A provider that retrieves a file of a prerequisite
  /// </summary>
  public interface IFileRetrieveProvider
  {
    Base.FileDescriptor Get();
  }

  /// <summary>
  /// A provider that stores a file of a prerequisite
  /// </summary>
  public interface IFileStoreProvider
  {
  }

  /// <summary>
  /// Names a file provider, as the provider nodes of an .sspf name it
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ProviderIdAttribute : Attribute
  {
    public ProviderIdAttribute(string id)
    {
      Id = id;
    }

    public string Id { get; private set; }
  }
}
