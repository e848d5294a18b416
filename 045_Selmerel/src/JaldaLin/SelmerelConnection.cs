using System;
using System.Collections.Generic;
using SQLite;

namespace JaldaLin {
    public class SelmerelConnection : SQLiteConnection {

        public static readonly int DB_VERSION = 55; //if you change this you must add upgrade logic

        public static SelmerelConnection Create(string path) {
            return new SelmerelConnection(path);
        }

        /// <summary>
        /// Opens the file read-write, creating it if it is missing, with a private cache. The last
        /// argument is sqlite-net's storeDateTimeAsTicks flag.
        /// </summary>
        SelmerelConnection(string path)
            : base(path, SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.PrivateCache, true) {

        }

        /// <summary>
        /// Loads the whole table into memory.
        /// </summary>
        public List<T> GetAll<T>() where T : new() {
            var table = base.Table<T>();
            var result = table.ToList();
            return result;
        }


        public void CreateDatabaseTables() {
            base.CreateTable<ProgramEntity>();
            base.CreateTable<Target>();
            base.CreateTable<ColorEntity>();
            base.CreateTable<LastProgramEntity>();
            base.CreateTable<LightEntity>();
            base.CreateTable<Layer>();
            base.CreateTable<SceneProgram>();
            base.CreateTable<ProgramPage>();
        }

        /// <summary>
        /// First drops four tables by name if they exist, then deletes all rows from the eight
        /// entity tables while keeping their schema. DeleteAll needs each table to exist, so
        /// CreateDatabaseTables must have run on this file.
        /// </summary>
        public void ResetDatabase() {
            DropTableIfExist("colors_library");
            DropTableIfExist("functions");
            DropTableIfExist("effects");
            DropTableIfExist("models");

            base.DeleteAll<ColorEntity>();
            base.DeleteAll<LastProgramEntity>();
            base.DeleteAll<LightEntity>();
            base.DeleteAll<ProgramEntity>();
            base.DeleteAll<Target>();
            base.DeleteAll<SceneProgram>();
            base.DeleteAll<ProgramPage>();
            base.DeleteAll<Layer>();
        }


        void DropTableIfExist(string tableName) {
            base.Execute($"DROP TABLE IF EXISTS {tableName}");
        }

        public int GetDatabaseVersion() {
            // user_version is 0 in a newly created SQLite file, which CanBeUpgraded rejects.
            var result = base.ExecuteScalar<int>("PRAGMA user_version");
            return result;
        }

        public void SetDatabaseVersion() {
            var result = base.ExecuteScalar<int>($"PRAGMA user_version = {DB_VERSION}");
        }

        public bool CanBeUpgraded(int oldVersion) {
            if (oldVersion < 6) return false;
            return true;
        }

        /// <summary>
        /// Every step whose threshold is above oldVersion runs, in ascending order, so an older
        /// database replays all later migrations. From version 15, the steps for below 16, 20, 21,
        /// 41 and 52 all run. Light rows are deleted whatever the old version is.
        /// </summary>
        public void UpgradeDatabase(int oldVersion) {

            base.DeleteAll<LightEntity>();
            if (oldVersion < 14) {

                var i1 = 0;
                var targets = this.GetAll<Target>();
                foreach (var t in targets) {
                    // Assigns positions in table order, 12 per group: index i1 goes to
                    // GetPosition(i1 / 12, i1 % 12), so the fourteenth target (i1 = 13) gets
                    // GetPosition(1, 1).
                    var i2 = i1 % 12;
                    var i3 = i1 / 12;
                    i1++;
                    t.Position = TilePositionCalc.GetPosition(i3, i2);
                }
                base.UpdateAll(targets, true);
            }

            if (oldVersion < 16) {
                var targets = this.GetAll<Target>();
                foreach (var t in targets) {
                    // All three brightness values are set to 1.0.
                    t.Submaster = t.ProgramBrightness = t.Brightness = 1.0f;
                }
                base.UpdateAll(targets, true);
            }

            if (oldVersion < 20) {
                var programs = this.GetAll<ProgramEntity>();
                foreach (var p in programs) {
                    p.BPMRange = 4;
                }
                base.UpdateAll(programs, true);
            }

            if (oldVersion < 21) {
                var targets = this.GetAll<Target>();
                foreach (var t in targets) {
                    t.LastProgram = -1;
                }
                base.UpdateAll(targets, true);
            }

            if (oldVersion < 41) {
                var programs = GetAll<ProgramEntity>();
                foreach (var p in programs) {
                    // The stored speed is converted in place with SpeedConvert.To16bit, and saved
                    // last-program rows below get the same conversion.
                    p.Speed16bit = SpeedConvert.To16bit(p.Speed16bit);
                }
                UpdateAll(programs, true);

                {
                    var lastPrograms = GetAll<LastProgramEntity>();
                    foreach (var p in lastPrograms) {
                        p.Speed16bit = SpeedConvert.To16bit(p.Speed16bit);
                    }
                    UpdateAll(lastPrograms, true);
                }

            }

            if (oldVersion < 52) {
                //is tile flag for tile designer yes/no
                //new attr to default value
                var programs = GetAll<ProgramEntity>();
                foreach (var p in programs) {
                    if (!p.IsTile) {
                        p.IsTile = true;
                    }
                    // Only programs whose unique id is empty get a new one; existing ids are kept.
                    var guidEmpty = Guid.Empty;
                    if (guidEmpty.Equals(p.UniqueId)) {
                        p.UniqueId = Guid.NewGuid();
                    }
                }
                UpdateAll(programs, true);
            }
        }
    }
}
