/*
 * Converts eight Data message types to and from the protocol buffer wire format through
 * protobuf-net's TypeModel hooks. The base class turns a type into a key with GetKeyImpl, which is
 * the type's index in knownTypes, and then Serialize or Deserialize switches on that key to a
 * typed Write or Read overload. Nested messages (Root to PackageTables to Package to LevelTables
 * to Level, plus Options, GameData and PackageAchievement) are written and read as
 * length-delimited sub-items by calling the matching overload between StartSubItem and EndSubItem.
 * Writers leave out null, zero and false fields. Readers merge into an instance when one is passed
 * in, append repeated fields to arrays already present, and skip field numbers they do not handle.
 */
using System;
using System.Collections.Generic;


using ProtoBuf;
using ProtoBuf.Meta;

/// <summary>
/// Derives from TypeModel so protobuf-net's serialize and deserialize entry points reach the
/// overrides at the bottom. All per-type logic is in private static Write/Read overloads, and C#
/// overload resolution picks one by the static type of the argument.
/// </summary>
public sealed class DataBuilder : TypeModel {

	/// <summary>
	/// Holds no state, and every member the overrides use is static, so every instance behaves the
	/// same.
	/// </summary>
	public DataBuilder() {
	}

	/// <summary>
	/// An entry's position in this array is its type key: GetKeyImpl returns it, and Serialize and
	/// Deserialize switch on it. For example, Data.Package is at index 4, so case 4 handles it in
	/// both switches. Inserting or reordering entries means renumbering both switches to match.
	/// </summary>
	private static readonly Type[] knownTypes = {
		typeof(Data.GameData),
		typeof(Data.Level),
		typeof(Data.LevelTables),
		typeof(Data.Options),
		typeof(Data.Package),
		typeof(Data.PackageAchievement),
		typeof(Data.PackageTables),
		typeof(Data.Root),
	};

	private static void Write(Data.GameData gameData, ProtoWriter dest) {
		// Only the exact type is accepted, so a derived instance leads to ThrowUnexpectedSubtype
		// instead of being written as if it were the base type. GetType is called on the argument,
		// so it must not be null.
		if (gameData.GetType() != typeof(Data.GameData)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.GameData), gameData.GetType());
		}
		// A null key writes nothing, so such a GameData becomes a zero-length message, and reading
		// that back gives a new GameData whose key is null.
		String tmp_key = gameData.key;
		if (tmp_key != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
			ProtoWriter.WriteString(tmp_key, dest);
		}
	}

	/// <summary>
	/// Merges into value when it is non-null. Otherwise the instance is created on the first field
	/// and registered with the reader through NoteObject. The loop ends when ReadFieldHeader
	/// returns 0 or less, which marks the end of the enclosing sub-item or of the stream.
	/// </summary>
	private static Data.GameData Read(Data.GameData value, ProtoReader source) {
		int num;
		while ((num = source.ReadFieldHeader()) > 0) {
			switch (num) {
				case 1: {
					if (value == null) {
						value = new Data.GameData();
						ProtoReader.NoteObject(value, source);
					}
					String read_key = source.ReadString();
					// Only a non-null result overwrites key, and when field 1 occurs more than
					// once the last occurrence wins.
					if (read_key != null) {
						value.key = read_key;
					}
					break;
				}
				// A field number with no case still forces creation of the instance, and then
				// SkipField discards its payload, so such fields are dropped instead of stopping
				// the read.
				default: {
					if (value == null) {
						value = new Data.GameData();
						ProtoReader.NoteObject(value, source);
					}
					source.SkipField();
					break;
				}
			}
		}
		// Makes sure an empty message still yields a new instance, so Read never returns null and
		// callers such as the sub-item reads below always receive an object.
		if (value == null) {
			value = new Data.GameData();
			ProtoReader.NoteObject(value, source);
		}
		return value;
	}

	private static void Write(Data.Level level, ProtoWriter dest) {
		if (level.GetType() != typeof(Data.Level)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.Level), level.GetType());
		}
		// blocks is written as a single length-delimited field 1, and an empty but non-null array
		// still writes the header with a zero length.
		byte[] tmp_blocks = level.blocks;
		if (tmp_blocks != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
			ProtoWriter.WriteBytes(tmp_blocks, dest);
		}
		byte[][] tmp_hints = level.hints;
		if (tmp_hints != null) {
			// Each hint becomes its own field-2 entry, in array order. Null entries are skipped,
			// so a hints array of [a, null, b] reads back as [a, b], and every index after the gap
			// shifts down by one.
			foreach (byte[] value in tmp_hints) {
				if (value == null) {
					continue;
				}
				ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
				ProtoWriter.WriteBytes(value, dest);
			}
		}
		String tmp_key = level.key;
		if (tmp_key != null) {
			// key uses field number 100 here and in Options, Package, PackageAchievement and
			// PackageTables, while GameData carries its key on field 1.
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			ProtoWriter.WriteString(tmp_key, dest);
		}
	}

	private static Data.Level Read(Data.Level value, ProtoReader source) {
		int num;
		while ((num = source.ReadFieldHeader()) > 0) {
			switch (num) {
				case 1: {
					if (value == null) {
						value = new Data.Level();
						ProtoReader.NoteObject(value, source);
					}
					// AppendBytes adds onto the existing blocks. If field 1 occurs twice, or value
					// was passed in with blocks already set, the result is the bytes joined end to
					// end rather than replaced.
					byte[] read_blocks = ProtoReader.AppendBytes(value.blocks, source);
					if (read_blocks != null) {
						value.blocks = read_blocks;
					}
					break;
				}
				case 2: {
					if (value == null) {
						value = new Data.Level();
						ProtoReader.NoteObject(value, source);
					}
					byte[][] old_hints = value.hints;
					byte[][] array;
					var read_hints = new List<byte[]>();
					// num_hints first holds the current field number, so TryReadFieldHeader
					// consumes the next header only when it is also field 2 and leaves any other
					// header for the outer loop. The variable is then reused for the old array's
					// length.
					int num_hints = source.FieldNumber;
					do {
						// Passing null makes each hint a fresh array instead of appending it to
						// the previous hint.
						read_hints.Add(ProtoReader.AppendBytes(null, source));
					} while (source.TryReadFieldHeader(num_hints));
					// New hints are appended after any existing ones. With 2 hints already present
					// and 3 read, the new array has length 5: the old entries at 0–1 and the new
					// ones at 2–4. A later run of field 2 that is not adjacent enters this case
					// again and appends once more.
					num_hints = (old_hints != null) ? old_hints.Length : 0;
					array = new byte[num_hints + read_hints.Count][];
					if (num_hints != 0) {
						old_hints.CopyTo(array, 0);
					}
					read_hints.CopyTo(array, num_hints);
					value.hints = array;
					break;
				}
				case 100: {
					if (value == null) {
						value = new Data.Level();
						ProtoReader.NoteObject(value, source);
					}
					String read_key = source.ReadString();
					if (read_key != null) {
						value.key = read_key;
					}
					break;
				}
				default: {
					if (value == null) {
						value = new Data.Level();
						ProtoReader.NoteObject(value, source);
					}
					source.SkipField();
					break;
				}
			}
		}
		if (value == null) {
			value = new Data.Level();
			ProtoReader.NoteObject(value, source);
		}
		return value;
	}

	private static void Write(Data.LevelTables levelTables, ProtoWriter dest) {
		if (levelTables.GetType() != typeof(Data.LevelTables)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.LevelTables), levelTables.GetType());
		}
		Data.Level[] tmp_levels = levelTables.levels;
		if (tmp_levels != null) {
			// Each non-null level is written as its own field-1 sub-item. StartSubItem and
			// EndSubItem bracket the nested Write so the writer can emit the length prefix, and
			// they must be called in matched pairs.
			foreach (Data.Level value in tmp_levels) {
				if (value == null) {
					continue;
				}
				ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
				SubItemToken token = ProtoWriter.StartSubItem(value, dest);
				Write(value, dest);
				ProtoWriter.EndSubItem(token, dest);
			}
		}
	}

	private static Data.LevelTables Read(Data.LevelTables value, ProtoReader source) {
		int num;
		while ((num = source.ReadFieldHeader()) > 0) {
			switch (num) {
				case 1: {
					if (value == null) {
						value = new Data.LevelTables();
						ProtoReader.NoteObject(value, source);
					}
					Data.Level[] old_levels = value.levels;
					Data.Level[] array;
					var read_levels = new List<Data.Level>();
					int num_levels = source.FieldNumber;
					do {
						// Each element gets its own StartSubItem/EndSubItem pair, so the nested
						// Read stops at that element's boundary. Passing null makes every element
						// a new Level rather than a merge into an existing one.
						SubItemToken token = ProtoReader.StartSubItem(source);
						Data.Level item = Read((Data.Level)null, source);
						ProtoReader.EndSubItem(token, source);
						read_levels.Add(item);
					} while (source.TryReadFieldHeader(num_levels));
					// Same append rule as hints: levels already present stay first, and the newly
					// read ones follow.
					num_levels = (old_levels != null) ? old_levels.Length : 0;
					array = new Data.Level[num_levels + read_levels.Count];
					if (num_levels != 0) {
						old_levels.CopyTo(array, 0);
					}
					read_levels.CopyTo(array, num_levels);
					value.levels = array;
					break;
				}
				default: {
					if (value == null) {
						value = new Data.LevelTables();
						ProtoReader.NoteObject(value, source);
					}
					source.SkipField();
					break;
				}
			}
		}
		if (value == null) {
			value = new Data.LevelTables();
			ProtoReader.NoteObject(value, source);
		}
		return value;
	}

	private static void Write(Data.Options options, ProtoWriter dest) {
		if (options.GetType() != typeof(Data.Options)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.Options), options.GetType());
		}
		String tmp_key = options.key;
		if (tmp_key != null) {
			// Options writes only key, on field 100, and its reader skips any other field number.
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			ProtoWriter.WriteString(tmp_key, dest);
		}
	}

	private static Data.Options Read(Data.Options value, ProtoReader source) {
		int num;
		while ((num = source.ReadFieldHeader()) > 0) {
			switch (num) {
				case 100: {
					if (value == null) {
						value = new Data.Options();
						ProtoReader.NoteObject(value, source);
					}
					String read_key = source.ReadString();
					if (read_key != null) {
						value.key = read_key;
					}
					break;
				}
				default: {
					if (value == null) {
						value = new Data.Options();
						ProtoReader.NoteObject(value, source);
					}
					source.SkipField();
					break;
				}
			}
		}
		if (value == null) {
			value = new Data.Options();
			ProtoReader.NoteObject(value, source);
		}
		return value;
	}

	private static void Write(Data.Package package, ProtoWriter dest) {
		if (package.GetType() != typeof(Data.Package)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.Package), package.GetType());
		}
		// Integers are written only when non-zero and strings only when non-null, so 0 and null
		// cannot be told apart after a round trip. On reading, such fields keep whatever value the
		// instance already held.
		int tmp_num = package.num;
		if (tmp_num != 0) {
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteInt32(tmp_num, dest);
		}
		String tmp_name = package.name;
		if (tmp_name != null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
			ProtoWriter.WriteString(tmp_name, dest);
		}
		int tmp_count = package.count;
		if (tmp_count != 0) {
			ProtoWriter.WriteFieldHeader(9, WireType.Variant, dest);
			ProtoWriter.WriteInt32(tmp_count, dest);
		}
		Data.LevelTables tmp_levelTables = package.levelTables;
		if (tmp_levelTables != null) {
			// levelTables is nested as field 11, and the nested Write emits its levels inside this
			// one sub-item.
			ProtoWriter.WriteFieldHeader(11, WireType.String, dest);
			SubItemToken sub_token = ProtoWriter.StartSubItem(tmp_levelTables, dest);
			Write(tmp_levelTables, dest);
			ProtoWriter.EndSubItem(sub_token, dest);
		}
		String tmp_shopId = package.shopId;
		if (tmp_shopId != null) {
			ProtoWriter.WriteFieldHeader(21, WireType.String, dest);
			ProtoWriter.WriteString(tmp_shopId, dest);
		}
		String tmp_inventoryId = package.inventoryId;
		if (tmp_inventoryId != null) {
			ProtoWriter.WriteFieldHeader(22, WireType.String, dest);
			ProtoWriter.WriteString(tmp_inventoryId, dest);
		}
		String tmp_key = package.key;
		if (tmp_key != null) {
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			ProtoWriter.WriteString(tmp_key, dest);
		}
	}

	private static Data.Package Read(Data.Package value, ProtoReader source) {
		int num;
		while ((num = source.ReadFieldHeader()) > 0) {
			switch (num) {
				case 1: {
					if (value == null) {
						value = new Data.Package();
						ProtoReader.NoteObject(value, source);
					}
					// Plain assignment, so when field 1 is repeated the last value read is kept.
					value.num = source.ReadInt32();
					break;
				}
				case 2: {
					if (value == null) {
						value = new Data.Package();
						ProtoReader.NoteObject(value, source);
					}
					String read_name = source.ReadString();
					if (read_name != null) {
						value.name = read_name;
					}
					break;
				}
				case 9: {
					if (value == null) {
						value = new Data.Package();
						ProtoReader.NoteObject(value, source);
					}
					value.count = source.ReadInt32();
					break;
				}
				case 11: {
					if (value == null) {
						value = new Data.Package();
						ProtoReader.NoteObject(value, source);
					}
					// Passing the existing levelTables makes this a merge: a second field-11
					// occurrence adds its levels to the same LevelTables object instead of
					// replacing it.
					Data.LevelTables old_levelTables = value.levelTables;
					SubItemToken sub_token = ProtoReader.StartSubItem(source);
					var read_levelTables = Read(old_levelTables, source);
					ProtoReader.EndSubItem(sub_token, source);
					if (read_levelTables != null) {
						value.levelTables = read_levelTables;
					}
					break;
				}
				case 21: {
					if (value == null) {
						value = new Data.Package();
						ProtoReader.NoteObject(value, source);
					}
					String read_shopId = source.ReadString();
					if (read_shopId != null) {
						value.shopId = read_shopId;
					}
					break;
				}
				case 22: {
					if (value == null) {
						value = new Data.Package();
						ProtoReader.NoteObject(value, source);
					}
					String read_inventoryId = source.ReadString();
					if (read_inventoryId != null) {
						value.inventoryId = read_inventoryId;
					}
					break;
				}
				case 100: {
					if (value == null) {
						value = new Data.Package();
						ProtoReader.NoteObject(value, source);
					}
					String read_key = source.ReadString();
					if (read_key != null) {
						value.key = read_key;
					}
					break;
				}
				default: {
					if (value == null) {
						value = new Data.Package();
						ProtoReader.NoteObject(value, source);
					}
					source.SkipField();
					break;
				}
			}
		}
		if (value == null) {
			value = new Data.Package();
			ProtoReader.NoteObject(value, source);
		}
		return value;
	}

	private static void Write(Data.PackageAchievement achievement, ProtoWriter dest) {
		if (achievement.GetType() != typeof(Data.PackageAchievement)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.PackageAchievement), achievement.GetType());
		}
		// Same omission rules as Package: a count of 0 and null strings are not written.
		int tmp_count = achievement.count;
		if (tmp_count != 0) {
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteInt32(tmp_count, dest);
		}
		String tmp_clear = achievement.clear;
		if (tmp_clear != null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
			ProtoWriter.WriteString(tmp_clear, dest);
		}
		String tmp_perfect = achievement.perfect;
		if (tmp_perfect != null) {
			ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
			ProtoWriter.WriteString(tmp_perfect, dest);
		}
		String tmp_key = achievement.key;
		if (tmp_key != null) {
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			ProtoWriter.WriteString(tmp_key, dest);
		}
	}

	/// <summary>
	/// Field numbers 1, 2, 3 and 100 match the writer above. Scalars keep the last value read, and
	/// strings change only when a non-null value is read.
	/// </summary>
	private static Data.PackageAchievement Read(Data.PackageAchievement value, ProtoReader source) {
		int num;
		while ((num = source.ReadFieldHeader()) > 0) {
			switch (num) {
				case 1: {
					if (value == null) {
						value = new Data.PackageAchievement();
						ProtoReader.NoteObject(value, source);
					}
					value.count = source.ReadInt32();
					break;
				}
				case 2: {
					if (value == null) {
						value = new Data.PackageAchievement();
						ProtoReader.NoteObject(value, source);
					}
					String read_clear = source.ReadString();
					if (read_clear != null) {
						value.clear = read_clear;
					}
					break;
				}
				case 3: {
					if (value == null) {
						value = new Data.PackageAchievement();
						ProtoReader.NoteObject(value, source);
					}
					String read_perfect = source.ReadString();
					if (read_perfect != null) {
						value.perfect = read_perfect;
					}
					break;
				}
				case 100: {
					if (value == null) {
						value = new Data.PackageAchievement();
						ProtoReader.NoteObject(value, source);
					}
					String read_key = source.ReadString();
					if (read_key != null) {
						value.key = read_key;
					}
					break;
				}
				default: {
					if (value == null) {
						value = new Data.PackageAchievement();
						ProtoReader.NoteObject(value, source);
					}
					source.SkipField();
					break;
				}
			}
		}
		if (value == null) {
			value = new Data.PackageAchievement();
			ProtoReader.NoteObject(value, source);
		}
		return value;
	}

	private static void Write(Data.PackageTables packageTables, ProtoWriter dest) {
		if (packageTables.GetType() != typeof(Data.PackageTables)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.PackageTables), packageTables.GetType());
		}
		Data.Package[] tmp_packages = packageTables.packages;
		if (tmp_packages != null) {
			// Packages go out as repeated field 1 and achievements as repeated field 3, each
			// element as its own sub-item. Null elements are skipped, as in the other array
			// writers.
			foreach (Data.Package value in tmp_packages) {
				if (value == null) {
					continue;
				}
				ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
				SubItemToken token = ProtoWriter.StartSubItem(value, dest);
				Write(value, dest);
				ProtoWriter.EndSubItem(token, dest);
			}
		}
		Data.PackageAchievement[] tmp_achievements = packageTables.achievements;
		if (tmp_achievements != null) {
			foreach (Data.PackageAchievement value in tmp_achievements) {
				if (value == null) {
					continue;
				}
				ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
				SubItemToken token = ProtoWriter.StartSubItem(value, dest);
				Write(value, dest);
				ProtoWriter.EndSubItem(token, dest);
			}
		}
		bool tmp_isIAP = packageTables.isIAP;
		// false is the default and is not written, so only a true flag adds field 5.
		if (tmp_isIAP != false) {
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, dest);
			ProtoWriter.WriteBoolean(tmp_isIAP, dest);
		}
		String tmp_key = packageTables.key;
		if (tmp_key != null) {
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			ProtoWriter.WriteString(tmp_key, dest);
		}
	}

	private static Data.PackageTables Read(Data.PackageTables value, ProtoReader source) {
		int num;
		while ((num = source.ReadFieldHeader()) > 0) {
			switch (num) {
				case 1: {
					if (value == null) {
						value = new Data.PackageTables();
						ProtoReader.NoteObject(value, source);
					}
					// Appends the newly read packages after any already present, collecting the
					// adjacent run of field 1 the same way LevelTables does.
					Data.Package[] old_packages = value.packages;
					Data.Package[] array;
					var read_packages = new List<Data.Package>();
					int num_packages = source.FieldNumber;
					do {
						SubItemToken token = ProtoReader.StartSubItem(source);
						Data.Package item = Read((Data.Package)null, source);
						ProtoReader.EndSubItem(token, source);
						read_packages.Add(item);
					} while (source.TryReadFieldHeader(num_packages));
					num_packages = (old_packages != null) ? old_packages.Length : 0;
					array = new Data.Package[num_packages + read_packages.Count];
					if (num_packages != 0) {
						old_packages.CopyTo(array, 0);
					}
					read_packages.CopyTo(array, num_packages);
					value.packages = array;
					break;
				}
				case 3: {
					if (value == null) {
						value = new Data.PackageTables();
						ProtoReader.NoteObject(value, source);
					}
					// Field 3 is collected the same way as field 1: TryReadFieldHeader gathers the
					// adjacent run, and existing achievements stay at the front.
					Data.PackageAchievement[] old_achievements = value.achievements;
					Data.PackageAchievement[] array;
					var read_achievements = new List<Data.PackageAchievement>();
					int num_achievements = source.FieldNumber;
					do {
						SubItemToken token = ProtoReader.StartSubItem(source);
						Data.PackageAchievement item = Read((Data.PackageAchievement)null, source);
						ProtoReader.EndSubItem(token, source);
						read_achievements.Add(item);
					} while (source.TryReadFieldHeader(num_achievements));
					num_achievements = (old_achievements != null) ? old_achievements.Length : 0;
					array = new Data.PackageAchievement[num_achievements + read_achievements.Count];
					if (num_achievements != 0) {
						old_achievements.CopyTo(array, 0);
					}
					read_achievements.CopyTo(array, num_achievements);
					value.achievements = array;
					break;
				}
				case 5: {
					if (value == null) {
						value = new Data.PackageTables();
						ProtoReader.NoteObject(value, source);
					}
					// The last occurrence wins, and if field 5 never appears isIAP stays as it
					// was.
					value.isIAP = source.ReadBoolean();
					break;
				}
				case 100: {
					if (value == null) {
						value = new Data.PackageTables();
						ProtoReader.NoteObject(value, source);
					}
					String read_key = source.ReadString();
					if (read_key != null) {
						value.key = read_key;
					}
					break;
				}
				default: {
					if (value == null) {
						value = new Data.PackageTables();
						ProtoReader.NoteObject(value, source);
					}
					source.SkipField();
					break;
				}
			}
		}
		if (value == null) {
			value = new Data.PackageTables();
			ProtoReader.NoteObject(value, source);
		}
		return value;
	}

	private static void Write(Data.Root value, ProtoWriter dest) {
		if (value.GetType() != typeof(Data.Root)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.Root), value.GetType());
		}
		// packageTables and packageExpansions share the PackageTables type but use fields 1 and 3,
		// so on reading the field number alone decides which member a sub-item fills.
		Data.PackageTables tmp_packageTables = value.packageTables;
		if (tmp_packageTables != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
			SubItemToken sub_token = ProtoWriter.StartSubItem(tmp_packageTables, dest);
			Write(tmp_packageTables, dest);
			ProtoWriter.EndSubItem(sub_token, dest);
		}
		Data.Options tmp_options = value.options;
		if (tmp_options != null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
			SubItemToken sub_token = ProtoWriter.StartSubItem(tmp_options, dest);
			Write(tmp_options, dest);
			ProtoWriter.EndSubItem(sub_token, dest);
		}
		Data.PackageTables tmp_packageExpansions = value.packageExpansions;
		if (tmp_packageExpansions != null) {
			ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
			SubItemToken sub_token = ProtoWriter.StartSubItem(tmp_packageExpansions, dest);
			Write(tmp_packageExpansions, dest);
			ProtoWriter.EndSubItem(sub_token, dest);
		}
		Data.GameData tmp_gameData = value.gameData;
		if (tmp_gameData != null) {
			ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
			SubItemToken sub_token = ProtoWriter.StartSubItem(tmp_gameData, dest);
			Write(tmp_gameData, dest);
			ProtoWriter.EndSubItem(sub_token, dest);
		}
	}

	private static Data.Root Read(Data.Root value, ProtoReader source) {
		int num;
		while ((num = source.ReadFieldHeader()) > 0) {
			switch (num) {
				case 1: {
					if (value == null) {
						value = new Data.Root();
						ProtoReader.NoteObject(value, source);
					}
					// Each sub-message read merges into the member already on the Root. The nested
					// Read always returns an instance, so after this case the member is non-null
					// even for an empty sub-item.
					Data.PackageTables old_packageTables = value.packageTables;
					SubItemToken sub_token = ProtoReader.StartSubItem(source);
					var read_packageTables = Read(old_packageTables, source);
					ProtoReader.EndSubItem(sub_token, source);
					if (read_packageTables != null) {
						value.packageTables = read_packageTables;
					}
					break;
				}
				case 2: {
					if (value == null) {
						value = new Data.Root();
						ProtoReader.NoteObject(value, source);
					}
					Data.Options old_options = value.options;
					SubItemToken sub_token = ProtoReader.StartSubItem(source);
					var read_options = Read(old_options, source);
					ProtoReader.EndSubItem(sub_token, source);
					if (read_options != null) {
						value.options = read_options;
					}
					break;
				}
				case 3: {
					if (value == null) {
						value = new Data.Root();
						ProtoReader.NoteObject(value, source);
					}
					Data.PackageTables old_packageExpansions = value.packageExpansions;
					SubItemToken sub_token = ProtoReader.StartSubItem(source);
					var read_packageExpansions = Read(old_packageExpansions, source);
					ProtoReader.EndSubItem(sub_token, source);
					if (read_packageExpansions != null) {
						value.packageExpansions = read_packageExpansions;
					}
					break;
				}
				case 4: {
					if (value == null) {
						value = new Data.Root();
						ProtoReader.NoteObject(value, source);
					}
					Data.GameData old_gameData = value.gameData;
					SubItemToken sub_token = ProtoReader.StartSubItem(source);
					var read_gameData = Read(old_gameData, source);
					ProtoReader.EndSubItem(sub_token, source);
					if (read_gameData != null) {
						value.gameData = read_gameData;
					}
					break;
				}
				default: {
					if (value == null) {
						value = new Data.Root();
						ProtoReader.NoteObject(value, source);
					}
					source.SkipField();
					break;
				}
			}
		}
		if (value == null) {
			value = new Data.Root();
			ProtoReader.NoteObject(value, source);
		}
		return value;
	}

	protected override int GetKeyImpl(Type type) {
		// Returns -1 for any type not in knownTypes. Type equality is exact, so a derived type
		// gets no key.
		return Array.IndexOf(knownTypes, type);
	}

	protected override void Serialize(int key, object value, ProtoWriter dest) {
		// Keys come from GetKeyImpl. A key outside 0–7 matches no case and writes nothing, with no
		// error.
		switch (key) {
			case 0:
				Write((Data.GameData)value, dest);
				break;
			case 1:
				Write((Data.Level)value, dest);
				break;
			case 2:
				Write((Data.LevelTables)value, dest);
				break;
			case 3:
				Write((Data.Options)value, dest);
				break;
			case 4:
				Write((Data.Package)value, dest);
				break;
			case 5:
				Write((Data.PackageAchievement)value, dest);
				break;
			case 6:
				Write((Data.PackageTables)value, dest);
				break;
			case 7:
				Write((Data.Root)value, dest);
				break;
		}
	}

	protected override object Deserialize(int key, object value, ProtoReader source) {
		// value is passed through so the typed Read can merge into an existing object, and a value
		// of the wrong type fails at the cast. A key outside 0–7 returns null.
		switch (key) {
			case 0:
				return Read((Data.GameData)value, source);
			case 1:
				return Read((Data.Level)value, source);
			case 2:
				return Read((Data.LevelTables)value, source);
			case 3:
				return Read((Data.Options)value, source);
			case 4:
				return Read((Data.Package)value, source);
			case 5:
				return Read((Data.PackageAchievement)value, source);
			case 6:
				return Read((Data.PackageTables)value, source);
			case 7:
				return Read((Data.Root)value, source);
			default:
				return null;
		}
	}
}
