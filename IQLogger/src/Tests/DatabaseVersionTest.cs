/*
 * Checks that GetDbVersion reports 2 after version records 1 and 2 are inserted into a
 * LoggerDatabase built over LiteDB and an empty service provider.
 */
using System.IO;
using IQLogger.Logger;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class DatabaseVersionTest
    {
        /// <summary>
        /// The start migrates from the version stored in the file, the highest one stamped.
        /// </summary>
        [Test]
        public void TheStoredVersionIsTheOneTheStartMigratesFrom()
        {
            // A new MemoryStream gives each run its own empty database, so no file on disk is
            // read, changed or left behind.
            using (var liteDatabase = new LiteDatabase(new MemoryStream()))
            {
                var database = new LoggerDatabase(liteDatabase, new ServiceCollection().BuildServiceProvider());
                database.DatabaseVersion.Insert(new DatabaseVersion { DbVersion = 1 });
                database.DatabaseVersion.Insert(new DatabaseVersion { DbVersion = 2 });

                database.GetDbVersion().ShouldBe(2);
            }
        }
    }
}
