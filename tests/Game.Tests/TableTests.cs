/*
 * Tests table loading and reading. Xc writes tables in the XC binary format, and Register packs
 * them into TableMgr's single data block with a byte range per table. TableMgr then parses them in
 * phases over frames: PreRead for the language table, DelayRead for the tables listed in
 * TableConfig, Reload for both, and StopRead to stop a phase. XRow, XTable and AllTable define a
 * small keyed test table; AllTable also keeps every row in a list. Other tests drive the XC and
 * text stream readers directly, plus language lookups, the string code database, the universal
 * value set and dumping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Com;
using FireEngine;
using UnityEngine;
using Xunit;

/// <summary>Writes tables in the XC binary format that DataStreamReaderXCData reads.</summary>
static class Xc
{
    /// <summary>
    /// Writes the low width bytes of v, most significant first; BE(b, 300, 2) adds 0x01, 0x2C.
    /// </summary>
    static void BE(List<byte> b, long v, int width)
    {
        for (int i = width - 1; i >= 0; i--) b.Add((byte)(v >> (8 * i)));
    }

    static void Float(List<byte> b, float f)
    {
        // The bytes are reversed on little-endian machines, so floats are always written
        // big-endian.
        var bytes = BitConverter.GetBytes(f);
        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
        b.AddRange(bytes);
    }

    public static void Value(List<byte> b, object v)
    {
        switch (v)
        {
            // True is written as a one-byte integer 1 and false as the zero byte, the same bytes
            // as the integers 1 and 0.
            case bool x: if (x) { b.Add(0x01); b.Add(1); } else b.Add(0x00); break;
            case int x: Value(b, (long)x); break;
            case long x:
                // Zero is the type byte 0x00 alone, with no payload.
                if (x == 0) { b.Add(0x00); break; }
                int width = 1;
                while (width < 8 && (x < -(1L << (8 * width - 1)) || x >= (1L << (8 * width - 1)))) width++;
                // Widths 1 to 4 are their own type byte; widths 5 to 8 become 9 to 12, skipping
                // the type bytes used for float, string, vector2 and vector3.
                b.Add((byte)(width <= 4 ? width : width + 4));
                BE(b, x, width);
                break;
            case float x: b.Add(0x05); Float(b, x); break;
            case Vector2 x: b.Add(0x07); Float(b, x.x); Float(b, x.y); break;
            case Vector3 x: b.Add(0x08); Float(b, x.x); Float(b, x.y); Float(b, x.z); break;
            case string x:
                var s = Encoding.UTF8.GetBytes(x);
                // The high nibble gives the width of the length: 0 for an empty string, then 1, 2
                // or 4 bytes. A 200-byte string gets 0x26, then 0x00 0xC8, then its bytes.
                int lw = s.Length == 0 ? 0 : s.Length < 128 ? 1 : s.Length < 32768 ? 2 : 4;
                b.Add((byte)(0x06 | lw << 4));
                if (lw > 0) BE(b, s.Length, lw);
                b.AddRange(s);
                break;
        }
    }

    /// <summary>
    /// Encodes each string one after another, with no count in front.
    /// </summary>
    static byte[] Strings(IEnumerable<string> items)
    {
        var b = new List<byte>();
        foreach (var s in items) Value(b, s);
        return b.ToArray();
    }

    public static byte[] Table(string[] types, string[] names, params object[][] rows)
    {
        // The names also serve as the comment row, so the comment section repeats the name bytes.
        var comments = Strings(names);
        var typeBytes = Strings(types);
        var nameBytes = Strings(names);
        var data = new List<byte>();
        foreach (var row in rows)
        {
            var r = new List<byte>();
            foreach (var v in row) Value(r, v);
            // The two-byte row length counts itself: a row of 10 value bytes is prefixed with 12.
            BE(data, r.Count + 2, 2);
            data.AddRange(r);
        }
        var all = new List<byte> { (byte)'X', (byte)'C', 0, 1 };
        // Six four-byte header counts follow the magic bytes: columns, rows plus the three header
        // rows, then the byte lengths of the comment, type, name and data sections.
        foreach (var n in new[] { names.Length, rows.Length + 3, comments.Length, typeBytes.Length, nameBytes.Length, data.Count })
            BE(all, n, 4);
        all.AddRange(comments); all.AddRange(typeBytes); all.AddRange(nameBytes); all.AddRange(data);
        return all.ToArray();
    }

    /// <summary>Puts the tables into TableMgr's data block and registers their byte ranges.</summary>
    public static void Register(params (string name, byte[] bytes)[] tables)
    {
        var block = new List<byte>();
        var mgr = TLogicModule<TableMgr>.S;
        // Each call replaces earlier registrations and data instead of adding to them.
        mgr.ClearTableParseInfo();
        mgr.allCfgDataContent.Clear();
        foreach (var (name, bytes) in tables)
        {
            // Ranges are inclusive and packed back to back: a first table of 50 bytes takes 0 to
            // 49 and the next starts at 50.
            mgr.AddTableParseInfo(name, block.Count, block.Count + bytes.Length - 1, 0);
            block.AddRange(bytes);
        }
        // All the tables go in as one byte array, the only element of the content list.
        mgr.allCfgDataContent.Add(block.ToArray());
    }

    public static byte[] Language(params (string key, string text)[] rows)
    {
        var list = new List<object[]>();
        foreach (var (k, t) in rows) list.Add(new object[] { k, t });
        // Language tables are two string columns, the key and the text.
        return Table(new[] { "string", "string" }, new[] { "Id", "Zhs" }, list.ToArray());
    }
}

public class XRow : ITDTableBase
{
    static readonly Dictionary<string, int> HEAD = new Dictionary<string, int> { { "Id", 0 }, { "Name", 1 }, { "Power", 2 }, { "Extra", 3 } };
    static readonly List<TableTypeEnum> TYPES = new List<TableTypeEnum> { TableTypeEnum.intType, TableTypeEnum.stringType, TableTypeEnum.floatType };
    /// <summary>
    /// The getters read by position, so they depend on the order of TYPES.
    /// </summary>
    public int id => m_valueList.GetInt32(0);
    public string name => m_valueList.GetString(1);
    public float power => m_valueList.GetFloat(2);
    /// <summary>
    /// The type list and head map are set before OnInit, which runs last in the constructor.
    /// </summary>
    public XRow() { m_typeList = TYPES; FieldHeadIndexDict = HEAD; OnInit(); }
}

public class XTable : TTableSingleton<XTable, XRow>
{
    /// <summary>
    /// The table name must match the name given to Xc.Register for TableMgr to find its bytes.
    /// </summary>
    protected override void OnSingletonTableInit() { m_tableName = "x"; }
}

public class AllTable : TTableSingleton<AllTable, XRow>
{
    protected override void OnSingletonTableInit() { m_tableName = "all"; m_IsReadAllData = true; }
}

public class TableTests
{
    static TableMgr Mgr => TLogicModule<TableMgr>.S;

    static byte[] XBytes() => Xc.Table(new[] { "int", "string", "float", "vector2" }, new[] { "Id", "Name", "Power", "Extra" },
        new object[] { 1, "sword", 2.5f, new Vector2(1, 2) }, new object[] { 300, "shield", 0.5f, new Vector2(3, 4) });

    static void LoadUntilDone()
    {
        // Reload is two phases one after the other, not loading for a frame between them.
        Assert.True(TestHost.Wait(() => !Mgr.isLoading));
        // Three frames let a phase queued behind the first one start before the second wait checks
        // isLoading again.
        TestHost.Frames(3);
        Assert.True(TestHost.Wait(() => !Mgr.isLoading));
    }

    [Fact]
    public void Pre_login_load_serves_language_strings()
    {
        TestHost.Launch();
        Xc.Register(("language", Xc.Language(("UI_Retry", "Retry now"), ("Com_OK", "OK"))));
        Mgr.PreRead();
        Assert.True(Mgr.isLoading);
        LoadUntilDone();
        // Ordinary spaces in language text come back as no-break spaces, U+00A0.
        Assert.Equal("Retry\u00A0now", TDLanguageTable.S.Get("UI_Retry"));
        Assert.Equal("OK", TDLanguageTable.S.Get("Com_OK"));
    }

    [Fact]
    public void Delayed_load_reads_its_tables_releases_the_ranges_and_reload_runs_both()
    {
        TestHost.Launch();
        Xc.Register(("language", Xc.Language(("Com_OK", "OK"))), ("x", XBytes()), ("all", XBytes()));
        // Both test tables are made delayed, so DelayRead parses them; the finally block restores
        // the shared static array.
        TableConfig.delayLoadTableArray = new[] { XTable.S.metaData, AllTable.S.metaData };
        try
        {
            Mgr.PreRead();
            Mgr.DelayRead();
            LoadUntilDone();
            Assert.Equal(1f, Mgr.tableReadProgress);
            // After a full load the data block is emptied and the ranges dropped, so the byte
            // lookup for x returns null.
            Assert.Empty(Mgr.allCfgDataContent);
            Assert.Null(Mgr.GetTableByteData("x"));
            Assert.Equal("sword", XTable.S.GetData(1).name);
            Assert.Equal(2, AllTable.S.count);

            // The new x has only Id and Name; Reload parses both the language table and the
            // delayed tables again, as the asserts below show.
            Xc.Register(("language", Xc.Language(("Com_OK", "Okay"))), ("x", Xc.Table(new[] { "int", "string" }, new[] { "Id", "Name" },
                new object[] { 1, "axe" })), ("all", XBytes()));
            Mgr.Reload();
            LoadUntilDone();
            Assert.Equal("Okay", TDLanguageTable.S.Get("Com_OK"));
            Assert.Equal("axe", XTable.S.GetData(1).name);

            Xc.Register(("language", Xc.Language(("Com_OK", "OK"))));
            Mgr.PreRead();
            // Stopping straight after PreRead must still leave nothing loading, which
            // LoadUntilDone waits for.
            Mgr.StopRead();
            LoadUntilDone();
        }
        finally
        {
            TableConfig.delayLoadTableArray = new TDTableMetaData[0];
        }
    }

    [Fact]
    public void A_delayed_read_with_no_delayed_tables_ends_complete()
    {
        TestHost.Launch();
        Xc.Register(("language", Xc.Language(("Com_OK", "OK"))));
        Mgr.PreRead();
        Mgr.DelayRead();
        LoadUntilDone();
        // With no delayed tables, DelayRead still reports full progress.
        Assert.Equal(1f, Mgr.tableReadProgress);
    }

    [Fact]
    public void Each_StopRead_stops_the_phase_at_once()
    {
        TestHost.Launch();
        // Whatever Launch started is finished first, so isLoading below reflects only PreRead.
        LoadUntilDone();
        Xc.Register(("language", Xc.Language(("Com_OK", "Stopped"))));
        for (int i = 0; i < 2; i++)
        {
            Mgr.PreRead();
            Assert.True(Mgr.isLoading);
            Mgr.StopRead();
            Assert.False(Mgr.isLoading);
        }
        TestHost.Frames(5);
        Assert.False(Mgr.isLoading);
        Assert.NotEqual("Stopped", TDLanguageTable.S.Get("Com_OK"));
    }

    [Fact]
    public void A_column_the_row_does_not_know_goes_into_extend()
    {
        TestHost.Launch();
        Xc.Register(("language", Xc.Language(("Com_OK", "OK"))), ("x", Xc.Table(new[] { "int", "string", "float", "string" },
            new[] { "Id", "Name", "Power", "Note" }, new object[] { 7, "bow", 1f, "long range" })));
        TableConfig.delayLoadTableArray = new[] { XTable.S.metaData };
        try
        {
            Mgr.PreRead();
            Mgr.DelayRead();
            LoadUntilDone();
        }
        finally
        {
            TableConfig.delayLoadTableArray = new TDTableMetaData[0];
        }
        var row = XTable.S.GetData(7);
        Assert.Equal("bow", row.name);
        // A column that XRow has no head entry for is kept in extend under its column name.
        Assert.Equal("long range", row.extend.GetString("Note"));
    }

    [Fact]
    public void Rows_are_found_by_key_and_read_all_tables_list_them()
    {
        TestHost.Launch();
        // Parsing directly through metaData skips TableMgr; pre-parse, parse and delay-load parse
        // are called in that order.
        XTable.S.metaData.onPreParse();
        XTable.S.metaData.onParse(XBytes(), "x");
        XTable.S.metaData.onDelayLoadParse();
        AllTable.S.metaData.onPreParse();
        AllTable.S.metaData.onParse(XBytes(), "all");
        AllTable.S.metaData.onDelayLoadParse();
        var row = XTable.S.GetData(300);
        Assert.Equal("shield", row.name);
        Assert.Equal(0.5f, row.power);
        Assert.Equal(new Vector2(3, 4), row.extend.GetVector2("Extra"));
        // A string key finds the same row object as the integer key.
        Assert.Same(row, XTable.S.GetData("300"));
        Assert.Null(XTable.S.GetData(2));
        Assert.Equal(2, AllTable.S.count);
        Assert.Equal(new[] { "sword", "shield" }, AllTable.S.dataList.ConvertAll(r => r.name));
    }

    static readonly string[] KindTypes = { "int", "int", "int", "int", "int", "int64", "int64", "int64", "int64", "float", "string", "string", "vector2", "vector3", "bool", "bool" };
    static readonly string[] KindNames = { "Zero", "I1", "I2", "I3", "I4", "I5", "I6", "I7", "I8", "F", "Empty", "Long", "V2", "V3", "T", "False" };
    /// <summary>
    /// The integers hit every width: 0 with no payload, then -5, 300, -70000 and 100000000 at 1 to
    /// 4 bytes, and the int64 values at 5 to 8 bytes, with type bytes 9 to 12. The empty string has
    /// no length, and the 200-byte string needs a two-byte length.
    /// </summary>
    static readonly object[] KindRow = { 0, -5, 300, -70000, 100000000, -(1L << 36), 1L << 44, -(1L << 52), long.MinValue + 1, 1.25f, "",
        new string('s', 200), new Vector2(1, -2), new Vector3(1, 2, 3), true, false };

    static void ReadsEveryKind(IDataStreamReader r)
    {
        // The header stores rows plus three, but the reader reports only the two data rows.
        Assert.Equal(2, r.GetRowCount());
        Assert.Equal(KindNames, r.GetSchemeName());
        r.ParseDataRowHead();
        // The offset is taken after the row head, just past the two-byte length.
        int rowStart = r.GetCurRowDataOffset();
        Assert.Equal(0, r.ReadInt());
        Assert.Equal(-5, r.ReadInt());
        Assert.Equal(300, r.ReadInt());
        Assert.Equal(-70000, r.ReadInt());
        Assert.Equal(100000000, r.ReadInt());
        for (int i = 5; i <= 8; i++) Assert.Equal((long)KindRow[i], r.ReadInt64());
        Assert.Equal(1.25f, r.ReadFloat());
        Assert.Equal("", r.ReadString());
        Assert.Equal(new string('s', 200), r.ReadString());
        Assert.Equal(new Vector2(1, -2), r.ReadVector2());
        Assert.Equal(new Vector3(1, 2, 3), r.ReadVector3());
        Assert.True(r.ReadBool());
        Assert.False(r.ReadBool());
        // Once every field is read, MoreFieldOnRow returns -1.
        Assert.Equal(-1, r.MoreFieldOnRow());

        // By-name reads after rewinding may come in any order.
        r.BeginDataRow(rowStart);
        Assert.Equal(300, r.ReadCurRowInt("I2"));
        Assert.Equal("", r.ReadCurRowString("Empty"));
        Assert.Equal(new Vector3(1, 2, 3), r.ReadCurRowVector3("V3"));
        Assert.Equal(1.25f, r.ReadCurRowFloat("F"));
        Assert.True(r.ReadCurRowBool("T"));
        Assert.Equal(new Vector2(1, -2), r.ReadCurRowVector2("V2"));
        // Twelve skips from the row start land on V2, field 12, showing that the by-name reads
        // left the sequential cursor at the start of the row.
        for (int i = 0; i < 12; i++) r.SkipField();
        Assert.Equal(FieldType.Vector2, r.NextFiledType());

        // Stepping back two bytes reaches the length prefix, which SkipToNextDataRow uses to jump
        // to row two, whose first value is 7.
        r.BeginDataRow(rowStart - 2);
        r.ParseDataRowHead();
        r.SkipToNextDataRow();
        r.ParseDataRowHead();
        Assert.Equal(7, r.ReadInt());
        r.Dispose();
    }

    static byte[] KindTable()
    {
        // The shallow copy differs only in its first column, so the second row can be told apart
        // by its value 7.
        var second = (object[])KindRow.Clone();
        second[0] = 7;
        return Xc.Table(KindTypes, KindNames, KindRow, second);
    }

    [Fact]
    public void XC_tables_read_every_value_kind_from_bytes_and_from_a_file()
    {
        var bytes = KindTable();
        // The same bytes are read once from memory and once from a file, and both readers must
        // give the same results.
        ReadsEveryKind(new DataStreamReaderXCData(bytes));
        var file = Path.Combine(TestHost.Root, "kinds.xc");
        File.WriteAllBytes(file, bytes);
        ReadsEveryKind(new DataStreamReaderXCFile(file));
    }

    [Fact]
    public void Text_tables_read_typed_columns_by_name()
    {
        // The text format is tab-separated: a comment line, a type line and a name line, then
        // data; vector3 values are comma-separated.
        string text = "comment\tcomment\tcomment\tcomment\n" +
                      "int\tstring\tfloat\tvector3\n" +
                      "Id\tName\tPower\tPos\n" +
                      "1\tsword\t2.5\t1,2,3\n" +
                      "2\tshield\t0.5\t4,5,6\n";
        var r = new DataStreamReaderTxt(Encoding.UTF8.GetBytes(text));
        Assert.Equal(2, r.GetRowCount());
        Assert.Equal(new[] { FieldType.Int, FieldType.String, FieldType.Float, FieldType.Vector3 }, r.GetFieldTypes());
        r.ParseDataRowHead();
        Assert.Equal(1, r.ReadInt());
        Assert.Equal("sword", r.ReadString());
        Assert.Equal(2.5f, r.ReadFloat());
        Assert.Equal(new Vector3(1, 2, 3), r.ReadVector3());
        r.SkipToNextDataRow();
        r.ParseDataRowHead();
        Assert.Equal(2, r.ReadInt());
        Assert.Equal("shield", r.ReadCurRowString("Name"));
        Assert.Equal(new Vector3(4, 5, 6), r.ReadCurRowVector3("Pos"));
    }

    [Fact]
    public void Language_lookups_format_and_normalise_text()
    {
        TestHost.Launch();
        var lang = TDLanguageTable.S;
        lang.metaData.onPreParse();
        // The Lines text holds a literal backslash and n, which Get turns into a real newline.
        lang.metaData.onParse(Xc.Language(("Hello", "Hi {0}"), ("Lines", "a\\nb"), ("Quad", "x <quad a=1 b=2/>")), "language");
        lang.metaData.onDelayLoadParse();
        Assert.Equal("Hi\u00A0{0}", lang.Get("Hello"));
        Assert.Equal("Hi\u00A0Ann", lang.GetFormat("Hello", "Ann"));
        Assert.Equal("a\nb", lang.Get("Lines"));
        // The space before the quad tag also becomes a no-break space, and RevertSpaceQuad turns
        // those inside the tag back into plain spaces.
        Assert.Equal("x\u00A0<quad a=1 b=2/>", lang.Get("Quad"));
        // A missing key returns the key itself, and the two-argument form returns the given
        // fallback.
        Assert.Equal("Missing", lang.Get("Missing"));
        Assert.Equal("", lang.Get(""));
        Assert.Equal("0", lang.Get("0", false));
        Assert.Equal("fallback", lang.Get("Missing", "fallback"));
        Assert.True(lang.Exists("Lines"));
        Assert.False(lang.Exists("Missing"));
        Assert.Equal("<quad a=1 b=2/>", lang.RevertSpaceQuad("<quad\u00A0a=1\u00A0b=2/>"));
        // The language table is a shared singleton, so the flag is reset after the check.
        lang.isUseEmpty = true;
        Assert.Equal("a b", lang.ValidateValue("a b"));
        lang.isUseEmpty = false;
    }

    [Fact]
    public void String_codes_survive_collisions_and_the_cleanups()
    {
        TableStringDB.CleanAll();
        // Two strings whose masked hashes collide, found by search.
        var seen = new Dictionary<int, string>();
        string a = null, b = null;
        for (int i = 0; a == null; i++)
        {
            string s = "key" + i;
            int h = s.GetHashCode() & 0x03FFFFFF;
            if (seen.TryGetValue(h, out var other)) { a = other; b = s; }
            else seen[h] = s;
        }
        int codeA = TableStringDB.GenHashCode(a);
        int codeB = TableStringDB.GenHashCode(b);
        // Colliding strings still get distinct codes, and each code maps back to its own string.
        Assert.NotEqual(codeA, codeB);
        Assert.Equal(a, TableStringDB.GetStr(codeA));
        Assert.Equal(b, TableStringDB.GetStr(codeB));
        Assert.Equal(codeB, TableStringDB.GetHashCode(b));
        int single = TableStringDB.GenHashCode("lonely");
        // CleanTemp keeps the collided entry and its code, but drops lonely, so looking it up logs
        // one error.
        TableStringDB.CleanTemp();
        Assert.Equal(b, TableStringDB.GetStr(codeB));
        Assert.Equal(codeB, TableStringDB.GenHashCode(b));
        Assert.Single(TestHost.Errors(() => TableStringDB.GetStr(single)));
        // CleanAll drops every entry, including the collided one.
        TableStringDB.CleanAll();
        Assert.Single(TestHost.Errors(() => TableStringDB.GetStr(codeB)));

        var set = new TDUniversallySet();
        var r = new DataStreamReaderXCData(Xc.Table(new[] { "int", "string", "vector3" }, new[] { "N", "S", "V" },
            new object[] { 5, "five", new Vector3(5, 5, 5) }));
        r.ParseDataRowHead();
        // Each ReadData reads the named column of the current row into the set.
        set.ReadData(r, "N"); set.ReadData(r, "S"); set.ReadData(r, "V");
        Assert.Equal(5, set.GetInt("N"));
        Assert.Equal("five", set.GetString("S"));
        Assert.Equal(new Vector3(5, 5, 5), set.GetVector3("V"));
        Assert.Equal(9, set.GetInt("Missing", 9));
        // An int value read as a float gives 0, with no conversion.
        Assert.Equal(0f, set.GetFloat("N"));

        var vars = new TableVarList(1);
        vars.SetString(0, "a");
        // Setting null stores an empty string, which the check below compares against.
        vars.SetString(0, null);
        Assert.True(vars.GetTableVar(0).StringEquals(new TableVar("")));
    }

    [Fact]
    public void Dump_writes_the_language_table_and_an_unregistered_table_is_reported()
    {
        TestHost.Launch();
        // With no table named language registered, PreRead logs an error that names it.
        Xc.Register(("other", Xc.Language(("Com_OK", "OK"))));
        var errors = TestHost.Errors(() => { Mgr.PreRead(); LoadUntilDone(); });
        Assert.Contains(errors, e => e.Contains("language"));

        Xc.Register(("language", Xc.Language(("Com_OK", "OK"))));
        Mgr.PreRead();
        LoadUntilDone();
        var dir = TestHost.Root + "/dump/";
        Directory.CreateDirectory(dir);
        // Dump writes each table as a text file named after it in the given folder.
        Mgr.Dump(dir);
        Assert.Contains("OK", File.ReadAllText(dir + "language.txt"));

        Xc.Register(("bad", new byte[4]));
        // The registered block is only four bytes long, so the range 10 to 20 lies past its end;
        // the lookup returns null and logs one error.
        Mgr.AddTableParseInfo("far", 10, 20, 0);
        errors = TestHost.Errors(() => Assert.Null(Mgr.GetTableByteData("far")));
        Assert.Single(errors);
    }
}
