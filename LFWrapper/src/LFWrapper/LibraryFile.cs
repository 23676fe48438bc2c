/*
 * Stores a library and depth-effect presets as JSON through DataContractJsonSerializer.
 * LibraryFile is the root of library.json, holding picture and album records; PresetFile is the
 * root of a preset file. Read, Write and Clone share one serializer setup. DepthFxContainerRecord,
 * DepthFxValues and ViewParameterValues convert live objects into records before a write and
 * rebuild live objects from records after a read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// The one file in a library folder that holds the library: its pictures with their settings
    /// and its albums, written as JSON whenever something changes.
    /// </summary>
    [DataContract]
    internal class LibraryFile
    {
        internal const string FileName = "library.json";
        /// <summary>The earlier program's catalogue file: a folder holding it is an old library.</summary>
        internal const string OldLibraryFileName = "library.db";
        internal const int CurrentVersion = 1;

        /// <summary>
        /// A LibraryFile created in code gets CurrentVersion; a file read without a Version field
        /// leaves it 0, because the serializer does not run field initializers.
        /// </summary>
        [DataMember(Order = 0)] public int Version = CurrentVersion;
        [DataMember(Order = 1)] public string Id;
        /// <summary>
        /// These initializers only cover objects made with new: DataContractJsonSerializer creates
        /// objects without running constructors or initializers, so a file lacking Pictures or
        /// Albums reads back with that list null.
        /// </summary>
        [DataMember(Order = 2)] public List<PictureRecord> Pictures = new List<PictureRecord>();
        [DataMember(Order = 3)] public List<AlbumRecord> Albums = new List<AlbumRecord>();

        internal static string PathIn(string libraryPath)
        {
            return Path.Combine(libraryPath, FileName);
        }

        /// <summary>
        /// A missing file throws FileNotFoundException and malformed JSON throws
        /// SerializationException; neither is caught here, so callers such as NGDepthFxPreset.Read
        /// handle them.
        /// </summary>
        internal static T Read<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)Serializer(typeof(T)).ReadObject(stream);
            }
        }

        /// <summary>
        /// Writes beside the file first and then replaces it, so a failed write leaves the last
        /// good file in place.
        /// </summary>
        internal static void Write<T>(string path, T content)
        {
            // The temporary sits in the target's folder, e.g. Preset.dfx.tmp beside Preset.dfx,
            // and File.Create overwrites any temporary left by an earlier failed write.
            string temporary = path + ".tmp";
            using (FileStream stream = File.Create(temporary))
            {
                Serializer(typeof(T)).WriteObject(stream, content);
            }
            // The using block has already closed the temporary, since an open stream would block
            // Replace or Move; Replace needs an existing target, so a first save moves the
            // temporary into place instead.
            if (File.Exists(path))
            {
                File.Replace(temporary, path, null);
            }
            else
            {
                File.Move(temporary, path);
            }
        }

        /// <summary>
        /// Deep copy by writing to memory and reading back. Only DataMember members survive:
        /// DepthFxValues.Images comes back null, and a DateTime keeps only whole milliseconds.
        /// </summary>
        internal static T Clone<T>(T value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer(typeof(T)).WriteObject(stream, value);
                stream.Position = 0;
                return (T)Serializer(typeof(T)).ReadObject(stream);
            }
        }

        static DataContractJsonSerializer Serializer(Type type)
        {
            DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings();
            // Dictionaries are written as JSON objects such as {"name": 0.5} instead of arrays of
            // Key and Value pairs; this covers ViewParameters and the DepthFxValues maps.
            settings.UseSimpleDictionaryFormat = true;
            // Dates are written as text with milliseconds; K adds Z for UTC values, the local
            // offset for local ones and nothing for unspecified ones, so the kind survives a round
            // trip.
            settings.DateTimeFormat = new DateTimeFormat("yyyy-MM-ddTHH:mm:ss.fffK");
            return new DataContractJsonSerializer(type, settings);
        }
    }

    [DataContract]
    internal class PictureRecord
    {
        [DataMember(Order = 0)] public string Id;
        [DataMember(Order = 1)] public string Name;
        [DataMember(Order = 2)] public string OriginalName;
        [DataMember(Order = 3)] public string Caption;
        [DataMember(Order = 4)] public string WebCaption;
        [DataMember(Order = 5)] public string WebTitle;
        /// <summary>
        /// The picture's file, relative to the library folder.
        /// </summary>
        [DataMember(Order = 6)] public string File;
        [DataMember(Order = 7)] public string DepthMapFile;
        [DataMember(Order = 8)] public DateTime CaptureDate;
        [DataMember(Order = 9)] public DateTime ImportDate;
        [DataMember(Order = 10)] public sbyte Rating;
        [DataMember(Order = 11)] public bool Flagged;
        [DataMember(Order = 12)] public bool Visible = true;
        [DataMember(Order = 13)] public float Rotation;
        [DataMember(Order = 14)] public bool Processed;
        [DataMember(Order = 15)] public bool HasPerspectiveStack;
        [DataMember(Order = 16)] public string PostFilterName;
        [DataMember(Order = 17)] public string DuplicateOf;
        [DataMember(Order = 18)] public CameraRecord Camera = new CameraRecord();
        /// <summary>
        /// The map ViewParameterValues.From produces and ToViewParameters reads, together with
        /// DepthFx.
        /// </summary>
        [DataMember(Order = 19)] public Dictionary<string, double> ViewParameters;
        [DataMember(Order = 20)] public List<DepthFxContainerRecord> DepthFx;
        [DataMember(Order = 21)] public List<AnimationFrameRecord> Animation = new List<AnimationFrameRecord>();
        [DataMember(Order = 22)] public string Sha1;
    }

    /// <summary>
    /// What the picture's file says about it and the camera that took it.
    /// </summary>
    [DataContract]
    internal class CameraRecord
    {
        [DataMember(Order = 0)] public int Width;
        [DataMember(Order = 1)] public int Height;
        [DataMember(Order = 2)] public int Orientation = 1;
        [DataMember(Order = 3)] public int Iso;
        [DataMember(Order = 4)] public float ShutterSpeed;
        [DataMember(Order = 5)] public float FocalLength;
        [DataMember(Order = 6)] public float Exposure;
        [DataMember(Order = 7)] public string Model;
        [DataMember(Order = 8)] public string SerialNumber;
        [DataMember(Order = 9)] public int ExposureProgram;
        [DataMember(Order = 10)] public bool FlashFired;
        [DataMember(Order = 11)] public int AsShotTemperature = 5500;
        [DataMember(Order = 12)] public int AsShotTint;
        [DataMember(Order = 13)] public int AutoTemperature = 5500;
        [DataMember(Order = 14)] public int AutoTint;
    }

    [DataContract]
    internal class AlbumRecord
    {
        [DataMember(Order = 0)] public string Id;
        [DataMember(Order = 1)] public string Name;
        [DataMember(Order = 2)] public string Description;
        [DataMember(Order = 3)] public string UserId;
        [DataMember(Order = 4)] public DateTime CreationDate;
        [DataMember(Order = 5)] public bool Flagged;
        [DataMember(Order = 6)] public bool Visible = true;
        [DataMember(Order = 7)] public NGPictureListSortOrder SortOrder;
        /// <summary>
        /// The album's pictures in their manual order.
        /// </summary>
        [DataMember(Order = 8)] public List<string> PictureIds = new List<string>();
    }

    [DataContract]
    internal class AnimationFrameRecord
    {
        [DataMember(Order = 0)] public string Id;
        [DataMember(Order = 1)] public NGAnimationEffect Effect;
        [DataMember(Order = 2)] public float TimeOffset;
        [DataMember(Order = 3)] public float ZoomFactor;
        [DataMember(Order = 4)] public float FocusLambda;
        [DataMember(Order = 5)] public float[] PanPoint;
        [DataMember(Order = 6)] public float[] FocusPoint;
        [DataMember(Order = 7)] public float[] PerspectivePoint;
    }

    /// <summary>
    /// A depth-effect container with its filters; also the content of a preset file.
    /// </summary>
    [DataContract]
    internal class DepthFxContainerRecord
    {
        [DataMember(Order = 0)] public DepthFxValues Properties = new DepthFxValues();
        [DataMember(Order = 1)] public List<DepthFxDataRecord> Filters = new List<DepthFxDataRecord>();

        /// <summary>
        /// Snapshot of live containers for saving. A null list gives an empty result, and any
        /// container or filter that is not the NG implementation is skipped, so three containers of
        /// which one is another implementation give two records.
        /// </summary>
        internal static List<DepthFxContainerRecord> From(IList<IDepthFxContainer> containers)
        {
            List<DepthFxContainerRecord> records = new List<DepthFxContainerRecord>();
            foreach (IDepthFxContainer container in containers ?? new IDepthFxContainer[0])
            {
                NGDepthFxContainer source = container as NGDepthFxContainer;
                if (source == null)
                {
                    continue;
                }
                DepthFxContainerRecord record = new DepthFxContainerRecord();
                record.Properties = DepthFxValues.From(source.Properties);
                foreach (IDepthFxData filter in source.Filters)
                {
                    NGDepthFxData data = filter as NGDepthFxData;
                    if (data != null)
                    {
                        record.Filters.Add(new DepthFxDataRecord { Type = data.Type, Properties = DepthFxValues.From(data.Properties) });
                    }
                }
                records.Add(record);
            }
            return records;
        }

        /// <summary>
        /// Rebuilds live containers from records; a null list gives an empty one. Each new
        /// container takes the record's values, then gets one filter per entry, in file order, made
        /// by AddFilter with the saved Type before that filter's values are copied in.
        /// </summary>
        internal static IList<IDepthFxContainer> ToContainers(List<DepthFxContainerRecord> records)
        {
            List<IDepthFxContainer> containers = new List<IDepthFxContainer>();
            foreach (DepthFxContainerRecord record in records ?? new List<DepthFxContainerRecord>())
            {
                NGDepthFxContainer container = new NGDepthFxContainer();
                record.Properties.CopyTo(container.Properties);
                foreach (DepthFxDataRecord filter in record.Filters)
                {
                    filter.Properties.CopyTo(((NGDepthFxData)container.AddFilter(filter.Type)).Properties);
                }
                containers.Add(container);
            }
            return containers;
        }
    }

    /// <summary>
    /// A depth-effect preset file: the containers and the recipe version they were made for.
    /// </summary>
    [DataContract]
    internal class PresetFile
    {
        /// <summary>
        /// Compared with NGVersionIDMetadata.LatestVersion() on import and with the caller's
        /// version on load; a file with a higher number is refused.
        /// </summary>
        [DataMember(Order = 0)] public int RecipeVersion;
        /// <summary>
        /// A file without Containers reads back with null here, which NGDepthFxPreset.Read treats
        /// as an invalid file.
        /// </summary>
        [DataMember(Order = 1)] public List<DepthFxContainerRecord> Containers = new List<DepthFxContainerRecord>();
    }

    [DataContract]
    internal class DepthFxDataRecord
    {
        [DataMember(Order = 0)] public string Type;
        [DataMember(Order = 1)] public DepthFxValues Properties = new DepthFxValues();
    }

    /// <summary>
    /// Named values by type. Images stay with the record while the program runs but are not
    /// written to the file.
    /// </summary>
    [DataContract]
    internal class DepthFxValues
    {
        /// <summary>
        /// One map per value type, so each value reads back with its own type: an int saved in Ints
        /// returns as a boxed int, not a float.
        /// </summary>
        [DataMember(Order = 0)] public Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        [DataMember(Order = 1)] public Dictionary<string, int> Ints = new Dictionary<string, int>();
        [DataMember(Order = 2)] public Dictionary<string, float> Floats = new Dictionary<string, float>();
        [DataMember(Order = 3)] public Dictionary<string, string> Strings = new Dictionary<string, string>();
        /// <summary>
        /// Not a DataMember, so it is kept only in memory and is not written.
        /// </summary>
        public Dictionary<string, object> Images = new Dictionary<string, object>();

        /// <summary>
        /// Sorts each property by its runtime type, checked as bool, int, float, then string; any
        /// other non-null value goes to Images, and nulls are dropped. A double 0.5, for example,
        /// is not a float, so it lands in Images and is not written.
        /// </summary>
        internal static DepthFxValues From(Dictionary<string, object> properties)
        {
            DepthFxValues values = new DepthFxValues();
            foreach (KeyValuePair<string, object> property in properties)
            {
                if (property.Value is bool) values.Bools[property.Key] = (bool)property.Value;
                else if (property.Value is int) values.Ints[property.Key] = (int)property.Value;
                else if (property.Value is float) values.Floats[property.Key] = (float)property.Value;
                else if (property.Value is string) values.Strings[property.Key] = (string)property.Value;
                else if (property.Value != null) values.Images[property.Key] = property.Value;
            }
            return values;
        }

        internal void CopyTo(Dictionary<string, object> properties)
        {
            // Writes over keys already present and leaves other keys alone; the null guards cover
            // maps missing from a file. If one key appears in several maps, the later map wins,
            // Images last.
            foreach (KeyValuePair<string, bool> value in Bools ?? new Dictionary<string, bool>()) properties[value.Key] = value.Value;
            foreach (KeyValuePair<string, int> value in Ints ?? new Dictionary<string, int>()) properties[value.Key] = value.Value;
            foreach (KeyValuePair<string, float> value in Floats ?? new Dictionary<string, float>()) properties[value.Key] = value.Value;
            foreach (KeyValuePair<string, string> value in Strings ?? new Dictionary<string, string>()) properties[value.Key] = value.Value;
            foreach (KeyValuePair<string, object> value in Images ?? new Dictionary<string, object>()) properties[value.Key] = value.Value;
        }
    }

    /// <summary>
    /// View parameters as the file keeps them: each setting that can be written, by name.
    /// </summary>
    internal static class ViewParameterValues
    {
        static readonly List<PropertyInfo> s_settings = new List<PropertyInfo>();

        static ViewParameterValues()
        {
            foreach (PropertyInfo property in typeof(IViewParameters).GetProperties())
            {
                // Read-only properties cannot be restored, and dfx is a list rather than a number,
                // so both stay out of the map; dfx is saved separately as records.
                if (property.CanWrite && property.Name != "dfx")
                {
                    s_settings.Add(property);
                }
            }
        }

        internal static Dictionary<string, double> From(IViewParameters viewParameters)
        {
            Dictionary<string, double> values = new Dictionary<string, double>();
            foreach (PropertyInfo setting in s_settings)
            {
                values[setting.Name] = Convert.ToDouble(setting.GetValue(viewParameters, null));
            }
            return values;
        }

        internal static NGViewParameters ToViewParameters(Dictionary<string, double> values, List<DepthFxContainerRecord> depthFx)
        {
            NGViewParameters viewParameters = new NGViewParameters();
            foreach (PropertyInfo setting in s_settings)
            {
                double value;
                // A null map or a missing name leaves the new object's default; names in the map
                // with no matching setting are ignored.
                if (values != null && values.TryGetValue(setting.Name, out value))
                {
                    Type type = setting.PropertyType;
                    // Enums are rebuilt from the integer part, since the cast to int drops the
                    // fraction. Convert.ChangeType rounds to the nearest integer with ties to
                    // even, so for an int setting 2.5 becomes 2 and 3.5 becomes 4, and for a bool
                    // any nonzero value becomes true.
                    setting.SetValue(viewParameters, type.IsEnum ? Enum.ToObject(type, (int)value) : Convert.ChangeType(value, type), null);
                }
            }
            viewParameters.dfx = DepthFxContainerRecord.ToContainers(depthFx);
            return viewParameters;
        }
    }
}
