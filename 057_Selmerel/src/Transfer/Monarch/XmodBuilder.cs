/*
 * Reads a line-based model file into a model object: Build hands each line to Process, which
 * starts a section when a trimmed line is ~Description, ~Settings, ~TableField or ~Level and
 * ignores others. Each section handler pulls its body with ReadTillNextItem, which stops at the
 * next line beginning with ~ and pushes it back through a one-line buffer so the main loop sees
 * that header next. Missing or unparsable values read as null or 0 through GetString and GetInt.
 */
namespace Selmerel.Transfer.Monarch;
using System.Collections.Generic;
using System.IO;
using Core;

public class XmodBuilder
{
   private model model = new model();
   private string _PushedLIne;
   public string ModFilePath;
   private StreamReader Reader;

   public XmodBuilder(string modFilePath)
   {
      ModFilePath = modFilePath;
   }
  
   public model Build()
   {
      // Each Build starts a fresh model with empty field and template lists, so repeated calls do
      // not accumulate entries.
      model = new model
      {
         fields = new List<table_field>(),
         templates = new List<template>()
      };

      using (Reader = CPStreamReader.Create(ModFilePath, System.Text.Encoding.UTF7, null))
      {
         while (true)
         {
            var line = ReadLine();
            if (line == null)
               break;

            Process(line);
         }
      }

      return model; 
   }

   private string ReadLine()
   {
      if (_PushedLIne != null)
      {
         var line = _PushedLIne;
         _PushedLIne = null;
         return line;
      }
      return Reader.ReadLine();
   }

   /// <summary>
   /// Holds one line only; a second push before ReadLine overwrites the first.
   /// </summary>
   public void PushLine(string line)
   {
      _PushedLIne = line;
   }

   private void Process(string line)
   {
      var lineTrimmed = line.Trim();
      if (lineTrimmed == "~Description")
         ProcessDescription();
      else if (lineTrimmed == "~Settings")
         ProcessSettings();
      else if (lineTrimmed == "~TableField")
         ProcessTableField();
      else if (lineTrimmed == "~Level")
         ProcessLevel();
   }

   private void ProcessDescription()
   {
      var lines = ReadTillNextItem();
      model.description = string.Empty;
      foreach (var line in lines)
      {
         // Non-empty lines are joined with no separator: "ab", "", "cd" gives "abcd".
         if (!string.IsNullOrEmpty(line))
            model.description += line;
      }
   }

   private void ProcessLevel()
   {
      var lines = ReadTillNextItem();

      var template = new template();
      template.number = GetInt(lines, 0);
      template.mask = GetString(lines, 1);
      template.sample = new sample();
      var linecount = GetInt(lines, 2);
      template.sample.line = new string[linecount];
      for (int i = 0; i < linecount; i++)
      {
         template.sample.line[i] = lines[i + 3];
      }
      // A template is added only when its section is directly followed by ~LevelExtended; at end
      // of file or before any other header the template is dropped, and that header is pushed
      // back.
      var nextline = ReadLine();
      if (string.IsNullOrWhiteSpace(nextline))
         return;

      if (!nextline.StartsWith("~LevelExtended"))
      {
         PushLine(nextline);
         return;
      }

      // The trap line sits one entry past the sample lines and is stored one-based: with 2 samples
      // in lines[3] and lines[4], it is read from lines[6], and 0 becomes 1.
      template.trap_line = GetInt(lines, 3 + linecount + 1) + 1;


      lines = ReadTillNextItem();


      template.name = GetString(lines, 2);
      SetTemplateNumber(template);
      model.templates.Add(template);
   }

   private void SetTemplateNumber(template template)
   {
      // Checks run in order, so a template named Footer with number 0 gets 0 from the header
      // branch, and number 5 always gives 11.
      if (template.name == "Detail" || template.number == 5)
      {
         template.number = 11;
      }
      else if (template.name == "Header" || template.name == "Page Header" || template.number == 0)
      {
         template.number = 0;
      }
      else if (template.name == "Footer" || template.name == "Page Footer")
      {
         template.number = 11;
      }
      else
      {
         template.number = 15;
      }

      return;
   }


   private void ProcessTableField()
   {
      var lines = ReadTillNextItem();

      var tablefield = new table_field();
      tablefield.name = GetString(lines, 0);
      tablefield.size = GetInt(lines, 1);
      tablefield.@decimal = GetInt(lines, 2);
      tablefield.type = GetString(lines, 5);
      tablefield.display_length = GetInt(lines, 7);
      tablefield.sequence = GetInt(lines, 8);
      // Sequence drops by one except at 0, so both 1 and 0 end as 0.
      if (tablefield.sequence != 0)
      {
         tablefield.sequence--;
      }
      tablefield.input = new field_input();
      tablefield.input.length = GetInt(lines, 11);
      tablefield.input.level = GetInt(lines, 12);
      if (tablefield.input.level == 5)
      {
         tablefield.input.level = 11;
      }
      else if (tablefield.input.level == 1)
      {
         tablefield.input.level = 15;
      }
      // Line and offset are shifted up by one, so 0 in the file becomes 1.
      tablefield.input.line = GetInt(lines, 13) + 1;
      tablefield.input.offset = GetInt(lines, 14) + 1;

      model.fields.Add(tablefield);
   }

   private string GetString(string[] lines, int index)
   {
      if (index < lines.Length)
         return lines[index];

      return null;
   }

   public int GetInt(string[] lines, int index)
   {
      var str = GetString(lines, index);
      int ret = 0;
      if (string.IsNullOrWhiteSpace(str))
         return ret;
      // TryParse leaves ret at 0 when the text is not an integer, so bad values read as 0 like
      // missing ones.
      int.TryParse(str, out ret);
      return ret;
   }

   private void ProcessSettings()
   {
      var lines = ReadTillNextItem();

      model.settings = new settings
      {
         input = new model_input
         {
            date_pattern = GetString(lines, 0),
            first_year_of_century = GetInt(lines, 1),
            decimal_char = GetString(lines, 2)
         }
      };
   }

   private string [] ReadTillNextItem()
   {
      var lines = new List<string>();
      while (true)
      {
         string line = ReadLine();
         if(line == null)
            break;
         if (line.StartsWith("~")) 
         {
            PushLine(line);
            break;
         }
         lines.Add(line);
      }
      return lines.ToArray();
   }
} 
