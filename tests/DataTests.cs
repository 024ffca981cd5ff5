/*
 * Checks the bundled game content and the code that interprets it. The Data.Root held by
 * DataContainer must list the named packages, each with as many levels as it declares, and every
 * key must be non-null and unique. DataBuilder must write content.bytes back byte for byte.
 * Director.IsUpdateUser is tested for how it classifies installs from prefs and an expansion
 * level's lock, and the alphanumeric comparer for ordering digit runs by value.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Data;
using Xunit;

public class DataTests {
	[Fact]
	public void ContentHoldsThePackagesAndLevelsTheGameNames() {
		// Static data shared by every test; tests that change a record restore it before they
		// finish.
		var root = DataContainer<Data.Root>.Data;
		var packages = root.packageTables.packages;
		Assert.Equal(new[] { "Alps", "Himalayas", "Alaska" }, packages.Take(3).Select(p => p.name));
		Assert.True(root.packageTables.isIAP);
		Assert.Contains(packages, p => p.IsIAPPackage());
		Assert.True(root.packageExpansions.packages[0].IsIAPPackage());
		Assert.Equal(24, packages[0].levelCount);
		Assert.Equal(2, packages[0].levelTables.levels[4].hints.Length);
		Assert.True(packages[2].levelTables.levels[0].blocks[3] >= Block.ICE);
		var all = packages.Concat(root.packageExpansions.packages).ToArray();
		Assert.All(all, p => Assert.Equal(p.levelCount, p.levelTables.levels.Length));
		// Collects the keys of every package, every level and the four top-level tables.
		var keys = all.Select(p => p.key).Concat(all.SelectMany(p => p.levelTables.levels.Select(l => l.key)))
			.Concat(new[] { root.packageTables.key, root.packageExpansions.key, root.options.key, root.gameData.key }).ToList();
		Assert.DoesNotContain(null, keys);
		Assert.Equal(keys.Count, keys.Distinct().Count());
	}

	[Fact]
	public void DataBuilderWritesTheContentBackUnchanged() {
		var bytes = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "content.bytes"));
		var model = new DataBuilder();
		var root = (Data.Root)model.Deserialize(new MemoryStream(bytes), null, typeof(Data.Root));
		Assert.Equal(24, root.packageTables.packages[0].levelTables.levels.Length);
		var written = new MemoryStream();
		model.Serialize(written, root);
		// Equal bytes show that Serialize writes exactly what Deserialize read.
		Assert.Equal(bytes, written.ToArray());
	}

	[Fact]
	public void IsUpdateUserTellsUpdatedInstallsFromNewOnes() {
		var expansionLevel = DataContainer<Data.Root>.Data.packageExpansions.packages[0].levelTables.levels[0];
		// With the expansion level locked and empty prefs the install counts as new, and 2 is
		// stored in UpdateUser; a lastPlayed set afterwards does not change the answer.
		expansionLevel.record.locked = true;
		PlayerPrefs.DeleteAll();
		Assert.False(Director.IsUpdateUser);
		Assert.Equal(2, PlayerPrefs.GetInt("UpdateUser"));
		PlayerPrefs.SetString("lastPlayed", "2014/01/01");
		Assert.False(Director.IsUpdateUser);

		PlayerPrefs.DeleteAll();
		// A lastPlayed present before the first check marks an updated install: 1 is stored, and
		// later calls keep returning true.
		PlayerPrefs.SetString("lastPlayed", "2014/01/01");
		Assert.True(Director.IsUpdateUser);
		Assert.Equal(1, PlayerPrefs.GetInt("UpdateUser"));
		Assert.True(Director.IsUpdateUser);

		PlayerPrefs.DeleteAll();
		// An unlocked expansion level marks an update even with empty prefs; the lock is then
		// restored for the other tests.
		expansionLevel.record.locked = false;
		Assert.True(Director.IsUpdateUser);
		expansionLevel.record.locked = true;
	}

	[Fact]
	public void AlphanumComparatorOrdersNumbersByValue() {
		var comparer = new AlphanumComparator.AlphanumComparator();
		Assert.True(comparer.Compare("a2", "a10") < 0);
		// A shorter string that is a prefix of the other sorts first.
		Assert.True(comparer.Compare("a", "a1") < 0);
		// Digit runs past int's range (timestamps, serial numbers) still compare by value.
		Assert.True(comparer.Compare("log_20261215001122", "log_20261215001123") < 0);
		var names = new[] { "level10", "level2", "level1" };
		Array.Sort(names, comparer);
		Assert.Equal(new[] { "level1", "level2", "level10" }, names);
	}
}
