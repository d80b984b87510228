using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace JalmeDor
{
  public class ProjectFinder
  {
    /// <summary>
    /// Without a recursion option, this does a breadth-first walk. The list grows while it is being
    /// iterated, so each found folder is itself searched.
    /// </summary>
    public static List<string> GetDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.AllDirectories)
    {
      if (!Directory.Exists(path))
      {
        return new List<string>();
      }

      if (searchOption == SearchOption.TopDirectoryOnly)
      {         
        try
        {
          return Directory.GetDirectories(path, searchPattern).ToList();
        }
        catch (UnauthorizedAccessException)
        {
          return new List<string>();
        }
      }
      
      // Calls the private two-argument overload, because no SearchOption is passed. Every folder
      // is walked, and the pattern picks the matches listed in each.
      var directories = new List<string>(GetDirectories(path, "*"));
      var matches = GetDirectories(path, searchPattern);

      for (var i = 0; i < directories.Count; i++)
      {
        directories.AddRange(GetDirectories(directories[i], "*"));
        matches.AddRange(GetDirectories(directories[i], searchPattern));
      }

      return matches;
    }

    private static List<string> GetDirectories(string path, string searchPattern)
    {
      if (!Directory.Exists(path))
      {
        return new List<string>();
      }

      try
      {
        return Directory.GetDirectories(path, searchPattern).ToList();
      }
      catch (UnauthorizedAccessException)
      {
        return new List<string>();
      }
    }

    /// <summary>
    /// Recursive mode gathers the matching files of the given path and of every folder below it.
    /// </summary>
    public static List<string> GetFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
      if (!Directory.Exists(path))
      {
        return new List<string>();
      }

      if (searchOption == SearchOption.TopDirectoryOnly)
      {
        try
        {
          return Directory.GetFiles(path, searchPattern).ToList();
        }
        catch (UnauthorizedAccessException)
        {
          return new List<string>();
        }
      }
      
      // The path itself is searched first, then every folder of the tree below it.
      var directories = new[] { path }.Concat(GetDirectories(path, "*", SearchOption.AllDirectories)).ToList();
      var files = new List<string>();

      for (var i = 0; i < directories.Count; i++)
      {
        files.AddRange(GetFiles(directories[i], searchPattern));
      }

      return files;
    }

    private static List<string> GetFiles(string path, string searchPattern)
    {
      if (!Directory.Exists(path))
      {
        return new List<string>();
      }

      try
      {
        return Directory.GetFiles(path, searchPattern).ToList();
      }
      catch (UnauthorizedAccessException)
      {
        return new List<string>();
      }
    }

  }
}
