/*
 * Tests the resource download path against a local test server and a world started by the test
 * host. StartWithLists places the internal list in streaming assets and the external and server
 * lists under the persistent Res folder, then launches a world that reads them, so the assertions
 * can check which files the lists say to download, clean or fetch per subpack. Further tests cover
 * single requests checked by size and md5, a queued downloader that reports progress, retries and
 * unzips, on-demand and background updates, the shared web request manager, zip helpers and the
 * upload of logs and lists. Every list line holds six tab-separated fields: name, version, size,
 * md5, url and subpack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Com;
using FireEngine;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>
/// All tests share the persistent Res folder and the one global game world, so each test launches
/// (or stops and relaunches) the host before relying on either.
/// </summary>
public class DownloadTests
{
    /// <summary>
    /// Gives the lowercase hex digest that both list lines and download requests carry.
    /// </summary>
    static string Md5(byte[] data) => Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
    /// <summary>
    /// For the 6-byte A ("file a"), Line("dl_a.txt", 1, A, "dl_a.txt") gives "dl_a.txt", 1, 6, the
    /// md5 of A, "dl_a.txt" and 0, separated by tabs and ending in a newline.
    /// </summary>
    static string Line(string name, int version, byte[] data, string url, int subpack = 0) =>
        name + "\t" + version + "\t" + data.Length + "\t" + Md5(data) + "\t" + url + "\t" + subpack + "\n";
    /// <summary>
    /// File names are appended to this directly, so it serves as a directory prefix.
    /// </summary>
    static string ResPath => FilePath.persistentDataPath4Res;
    /// <summary>
    /// Both properties are evaluated on every use, so after a relaunch they return the modules of
    /// whatever kernel GameWorld holds at that point.
    /// </summary>
    static FileListModule Lists => GameWorld.gameKernel.GetModule<FileListModule>();
    static SilentUpdateModule Silent => GameWorld.gameKernel.GetModule<SilentUpdateModule>();

    /// <summary>
    /// leaveOpen keeps ms readable after the archive is disposed, and disposing the archive first
    /// writes its central directory, so ToArray returns a complete zip.
    /// </summary>
    static byte[] Zip(string entry, byte[] data)
    {
        using (var ms = new MemoryStream())
        {
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            using (var s = zip.CreateEntry(entry).Open()) s.Write(data, 0, data.Length);
            return ms.ToArray();
        }
    }

    /// <summary>Writes the three file lists (no server list when server is null) and starts a world
    /// that loads them.</summary>
    static void StartWithLists(string inner, string outer, string server)
    {
        // The running world is stopped before the lists are rewritten, so the next Launch reads
        // the new files.
        TestHost.Stop();
        TestHost.Streaming("internal_file_list.txt", Encoding.UTF8.GetBytes(inner));
        File.WriteAllText(ResPath + "external_file_list.txt", outer);
        // A null server argument removes the file altogether, which differs from an empty string:
        // that writes an empty list.
        if (server == null) File.Delete(ResPath + "server_file_list.txt");
        else File.WriteAllText(ResPath + "server_file_list.txt", server);
        TestHost.Launch();
    }

    /// <summary>
    /// B2 differs from B in both size (11 bytes against 6) and md5, so a server entry built from B2
    /// describes a changed file.
    /// </summary>
    static readonly byte[] A = Encoding.UTF8.GetBytes("file a"), B = Encoding.UTF8.GetBytes("file b"),
        B2 = Encoding.UTF8.GetBytes("file b, new"), C = Encoding.UTF8.GetBytes("file c"), D = Encoding.UTF8.GetBytes("file d");

    [Fact]
    public void File_lists_answer_what_to_download_and_clean()
    {
        // dl_b exists on disk with the external list's content, while dl_gone is listed externally
        // but absent from disk.
        File.WriteAllBytes(ResPath + "dl_b.txt", B);
        File.Delete(ResPath + "dl_gone.txt");
        // Internal list: dl_a v1. External list: dl_b v2 and dl_gone v2. Server list: dl_a v1,
        // dl_b v3 with the B2 data, dl_c in subpack 1, dl_d in subpack 2, and dl_gone back at v1.
        StartWithLists(Line("dl_a.txt", 1, A, "dl_a.txt"),
            Line("dl_b.txt", 2, B, "dl_b.txt") + Line("dl_gone.txt", 2, B, "dl_gone.txt"),
            Line("dl_a.txt", 1, A, "dl_a.txt") + Line("dl_b.txt", 3, B2, "dl_b.txt") + Line("dl_c.txt", 1, C, "dl_c.txt", 1) +
            Line("dl_d.txt", 1, D, "dl_d.txt", 2) + Line("dl_gone.txt", 1, B, "dl_gone.txt"));
        var lists = Lists;
        Assert.True(lists.IsDataReady());
        Assert.True(lists.ExistInInternal("dl_a.txt"));
        Assert.True(lists.ExistInExternal("dl_b.txt"));
        Assert.False(lists.IsNeedDownloadFile("dl_a.txt"));
        // The name form answers no for dl_b, which is recorded externally, whereas the
        // server-entry form on the next check answers yes for version 3.
        Assert.False(lists.IsNeedDownloadFile("dl_b.txt"));
        Assert.True(lists.IsNeedDownloadFile("dl_c.txt"));
        Assert.True(lists.IsNeedDownloadFile(lists.GetServerFileInfo("dl_b.txt")));
        Assert.Equal(C.Length, lists.GetServerFileInfo("dl_c.txt").size);
        Assert.Equal(new[] { "dl_gone.txt" }, lists.GetNeedCleanFileNameList());
        // dl_b is in subpack 0 and changed, so it must be forced. dl_c and dl_d, in subpacks 1 and
        // 2, are delayed instead.
        Assert.Equal(new[] { "dl_b.txt" }, lists.GetForceDownloadFileInfoList().Select(f => f.name));
        Assert.Equal(new[] { "dl_c.txt", "dl_d.txt" }, lists.GetDelayDownloadFileInfoList().Select(f => f.name).OrderBy(n => n));
        // The list for subpack 1 also carries the forced dl_b, but the size for subpack 1 counts
        // only dl_c: 6 bytes, and likewise 6 bytes for dl_d in subpack 2.
        Assert.Equal(new[] { "dl_b.txt", "dl_c.txt" }, lists.GetSubpackDownloadFileInfoList(1).Select(f => f.name).OrderBy(n => n));
        Assert.Equal((ulong)C.Length, lists.GetSubpackFileTotalSize(1));
        Assert.Equal((ulong)D.Length, lists.GetSubpackFileTotalSize(2));
        Assert.False(lists.IsDownloadedAll());

        // With an empty external list and no server list, nothing remains to fetch, so everything
        // counts as downloaded.
        StartWithLists(Line("dl_a.txt", 1, A, "dl_a.txt"), "", null);
        Assert.False(Lists.IsNeedDownloadFile("dl_c.txt"));
        Assert.True(Lists.IsDownloadedAll());
    }

    [Fact]
    public void Downloaded_files_are_recorded_and_a_cut_off_write_is_undone_at_the_next_load()
    {
        StartWithLists("", "", null);
        // The arguments follow the list-line order (name, version, size, md5, url, subpack), as
        // the saved line checked below shows.
        var e = new LRFileInfo("dl_e.txt", 1, 1, "e", "dl_e.txt", 0);
        Lists.BeforeAddExternalFile(e);
        File.WriteAllText(ResPath + "dl_e.txt", "e");
        Lists.AddExternalFile(e);
        Assert.True(Lists.ExistInExternal("dl_e.txt"));
        // Deleting removes both the record and the file on disk.
        Lists.DeleteExternalFile("dl_e.txt");
        Assert.False(Lists.ExistInExternal("dl_e.txt"));
        Assert.False(File.Exists(ResPath + "dl_e.txt"));

        Lists.BeforeAddExternalFile(e);
        Lists.AddExternalFile(e);
        Lists.SaveExtendFileList();
        // The saved line repeats the constructor arguments field by field.
        Assert.Equal("dl_e.txt\t1\t1\te\tdl_e.txt\t0\n", File.ReadAllText(ResPath + "external_file_list.txt"));

        // A reset world loads its lists again and still records the write in progress.
        GameLauncher.gameWorld.Reset();
        Lists.Load();
        var f = new LRFileInfo("dl_f.txt", 1, 1, "f", "dl_f.txt", 0);
        // BeforeAddExternalFile is called with no matching AddExternalFile, so the write stays
        // marked as in progress while a partial file sits on disk.
        Lists.BeforeAddExternalFile(f);
        File.WriteAllText(ResPath + "dl_f.txt", "half");
        // The test expects this load to delete the half-written dl_f and leave it unrecorded,
        // while dl_e, which was saved, stays recorded.
        TestHost.Launch();
        Assert.False(File.Exists(ResPath + "dl_f.txt"));
        Assert.False(Lists.ExistInExternal("dl_f.txt"));
        Assert.True(Lists.ExistInExternal("dl_e.txt"));
    }

    /// <summary>
    /// Builds a request with the expected size and md5 and waits for it to finish. The wait itself
    /// is asserted, so a hang fails the test here rather than later.
    /// </summary>
    static LRFileWebRequest Fetch(string url, string path, byte[] expected)
    {
        var req = LRFileWebRequestHelper.Create(url, path, expected.Length, true, Md5(expected));
        req.Start();
        Assert.True(TestHost.Wait(() => req.isDone));
        return req;
    }

    [Fact]
    public void One_file_downloads_with_size_and_md5_checked()
    {
        TestHost.Launch();
        using (var server = new TestServer())
        {
            server.files["one.txt"] = C;
            var path = ResPath + "dl/one.txt";
            var ok = Fetch(server.url + "one.txt", path, C);
            // On success nothing is written to the path until Flush is called.
            Assert.True(string.IsNullOrEmpty(ok.error), ok.error);
            Assert.False(File.Exists(path));
            ok.Flush();
            Assert.Equal(C, File.ReadAllBytes(path));

            // A and C are both 6 bytes long, so only the md5 check can reject this download.
            Assert.Contains("md5", Fetch(server.url + "one.txt", path + "2", A).error);
            Assert.False(string.IsNullOrEmpty(Fetch(server.url + "none.txt", path + "3", A).error));
        }
    }

    [Fact]
    public void A_download_that_failed_its_check_hands_over_nothing()
    {
        TestHost.Launch();
        using (var server = new TestServer())
        {
            server.files["bad.txt"] = C;
            var path = ResPath + "dl/bad.txt";
            var bad = Fetch(server.url + "bad.txt", path, A);
            // A rejected download exposes neither bytes nor text.
            Assert.Null(bad.data);
            Assert.Equal(string.Empty, bad.text);
            Assert.False(File.Exists(path));
            // A file already at the path must survive Flush of the rejected request unchanged.
            File.WriteAllBytes(path, B);
            bad.Flush();
            Assert.Equal(B, File.ReadAllBytes(path));
            // The same path accepts the download once the expected md5 matches.
            Assert.Equal(C, Fetch(server.url + "bad.txt", path, C).data);
        }
    }

    [Fact]
    public void A_queued_file_reports_its_progress_while_it_downloads()
    {
        TestHost.Launch();
        using (var server = new TestServer())
        {
            // 400 KiB of bytes drawn from a fixed seed, so the content and md5 are the same on
            // every run.
            var big = new byte[400 * 1024];
            new System.Random(1).NextBytes(big);
            server.files["big.bin"] = big;
            server.halfFile = "big.bin";
            var dir = ResPath + "half/";
            Directory.CreateDirectory(dir);
            var downloader = new UpdateDownloader(1, new List<string> { server.url }, dir);
            var info = new LRFileInfo("big.bin", 1, big.Length, Md5(big), "big.bin", 0);
            downloader.AddRes(info);
            downloader.Start();
            // The test expects progress to stop at one half until release is set. The outcome of
            // this wait is not asserted; the check on the next line covers it.
            TestHost.Wait(() => !downloader.isDone && downloader.GetResProgress(info) >= 0.5f, 5);
            // Precision 2 compares after rounding both values to two decimal places.
            Assert.Equal(0.5f, downloader.GetResProgress(info), 2);
            server.release.Set();
            Assert.True(TestHost.Wait(() => downloader.isDone));
        }
    }

    [Fact]
    public void Loose_files_are_recorded_by_their_names_under_Res()
    {
        // An empty string, not null, so a server list exists but lists nothing.
        StartWithLists("", "", "");
        Directory.CreateDirectory(ResPath + "extra");
        File.WriteAllText(ResPath + "extra/loose.bin", "loose");
        Lists.DebugRefreshExternalFile();
        // Files found on disk are recorded under paths relative to Res, using forward slashes.
        Assert.True(Lists.ExistInExternal("extra/loose.bin"));
        // Every file under Res/ is now recorded; the next world starts from an empty list.
        TestHost.Stop();
        Directory.Delete(ResPath + "extra", true);
        File.WriteAllText(ResPath + "external_file_list.txt", "");
    }

    [Fact]
    public void A_queue_downloads_in_parallel_retries_on_the_next_base_url_and_unzips()
    {
        TestHost.Launch();
        using (var good = new TestServer())
        {
            good.files["q1.txt"] = A;
            good.files["q2.txt"] = B;
            var zipped = Zip("q3.txt", C);
            good.files["q3.txt.zip"] = zipped;
            var dir = ResPath + "queue/";
            Directory.CreateDirectory(dir);
            // Nothing is expected to answer on port 1 of the loopback address, so every first
            // attempt fails and the failure callback's Retry moves on to the good server.
            var downloader = new UpdateDownloader(4, new List<string> { "http://127.0.0.1:1/", good.url }, dir);
            var succeeded = new List<string>();
            int failures = 0;
            downloader.downloadSuccessCallBack = f => succeeded.Add(f.name);
            downloader.downloadFailedCallBack = (f, err) => { failures++; downloader.Retry(); };
            downloader.AddRes(new List<LRFileInfo> {
                new LRFileInfo("q1.txt", 1, A.Length, Md5(A), "q1.txt", 0),
                new LRFileInfo("q2.txt", 1, B.Length, Md5(B), "q2.txt", 0),
                new LRFileInfo("q3.txt", 1, zipped.Length, Md5(C), "q3.txt.zip", 0) });
            // The total adds up the bytes to be fetched: 6 + 6 + the zip's length, not C's 6
            // bytes.
            Assert.Equal((ulong)(A.Length + B.Length + zipped.Length), downloader.totalSize);
            downloader.Start();
            Assert.True(TestHost.Wait(() => downloader.isDone, 20));
            Assert.True(failures > 0);
            Assert.Equal(new[] { "q1.txt", "q2.txt", "q3.txt" }, succeeded.OrderBy(n => n));
            Assert.Equal(downloader.totalSize, downloader.downloadSize);
            Assert.Equal(C, File.ReadAllBytes(dir + "q3.txt"));
            // Once unpacked, q3.txt replaces the downloaded zip.
            Assert.False(File.Exists(dir + "q3.txt.zip"));
        }
    }

    [Fact]
    public void On_demand_download_saves_records_and_calls_back_and_a_missing_bundle_is_fetched_before_it_loads()
    {
        using (var server = new TestServer())
        {
            var bundle = TestHost.BundleBytes(0, ("assets/dl/net.asset", "{\"type\": \"UnityEngine.Material\"}"));
            server.files["dl_ondemand.txt"] = D;
            server.files["dl/net.assetbundle"] = bundle;
            File.Delete(ResPath + "dl_ondemand.txt");
            Directory.CreateDirectory(ResPath + "dl");
            File.Delete(ResPath + "dl/net.assetbundle");
            // The server list gives full URLs on the test server, and both files were deleted from
            // Res beforehand, so each must be fetched.
            StartWithLists("", "", Line("dl_ondemand.txt", 1, D, server.url + "dl_ondemand.txt") +
                Line("dl/net.assetbundle", 1, bundle, server.url + "dl/net.assetbundle"));
            bool? result = null;
            Silent.Download(Lists.GetServerFileInfo("dl_ondemand.txt"), ok => result = ok);
            Assert.True(TestHost.Wait(() => result != null));
            Assert.True(result);
            Assert.Equal(D, File.ReadAllBytes(ResPath + "dl_ondemand.txt"));
            Assert.True(Lists.ExistInExternal("dl_ondemand.txt"));

            var loader = new ResLoader();
            // The bundle is absent from disk, so loading it is expected to fetch it from its
            // server entry first.
            loader.AddRes("dl/net.assetbundle *");
            loader.StartLoad();
            Assert.True(TestHost.Wait(() => loader.isFinish));
            Assert.Equal("net", TSingleton<ResourceMgr>.S.GetResource("dl/net.assetbundle *").name);
            // A single hit shows that the bundle was fetched exactly once for the load.
            Assert.Equal(1, server.hits["dl/net.assetbundle"]);
        }
    }

    [Fact]
    public void Background_update_fetches_the_missing_files()
    {
        using (var server = new TestServer())
        {
            server.files["dl_s1.txt"] = A;
            server.files["dl_s2.txt"] = B;
            File.Delete(ResPath + "dl_s1.txt");
            File.Delete(ResPath + "dl_s2.txt");
            StartWithLists("", "", Line("dl_s1.txt", 1, A, server.url + "dl_s1.txt") + Line("dl_s2.txt", 1, B, server.url + "dl_s2.txt"));
            var silent = Silent;
            // Until StartSilentDownload is called, the module reports itself done.
            Assert.True(silent.isDone);
            silent.isPause = true;
            silent.StartSilentDownload();
            Assert.False(silent.isDone);
            // 12 bytes: the two 6-byte files that the server list names and that are missing from
            // disk.
            Assert.Equal((ulong)(A.Length + B.Length), silent.GetTotalDownloadSize());
            TestHost.Frames(5);
            // While paused, five frames pass without any bytes being counted.
            Assert.Equal(0UL, silent.GetDownloadedSize());
            silent.isPause = false;
            Assert.True(TestHost.Wait(() => silent.isDone));
            Assert.True(silent.downloadTime > 0);
            Assert.Equal(B, File.ReadAllBytes(ResPath + "dl_s2.txt"));
            Assert.True(Lists.IsDownloadedAll());
        }
    }

    [Fact]
    public void Web_request_manager_fetches_each_url_once_and_tells_every_callback()
    {
        TestHost.Launch();
        using (var server = new TestServer())
        {
            server.files["m1.txt"] = A;
            server.files["m2.txt"] = B;
            var mgr = UnityWebRequestMgr.S;
            var got = new List<string>();
            // Each callback is polled until the request finishes and reports completion through
            // done(true).
            UnityWebRequestMgr.DownloadEventCallBack cb1 = (req, op, done) => { if (req.isDone) { got.Add("1:" + req.downloadHandler.text); done(true); } };
            UnityWebRequestMgr.DownloadEventCallBack cb2 = (req, op, done) => { if (req.isDone) { got.Add("2:" + req.downloadHandler.text); done(true); } };
            UnityWebRequestMgr.DownloadEventCallBack dropped = (req, op, done) => got.Add("dropped");
            mgr.Download(server.url + "m1.txt", cb1, UnityWebRequestMgr.DownloadRequestPriority.Res);
            mgr.Download(server.url + "m1.txt", cb2, UnityWebRequestMgr.DownloadRequestPriority.Res);
            mgr.Download(server.url + "m2.txt", dropped, UnityWebRequestMgr.DownloadRequestPriority.Res);
            mgr.ChangeDownPriority(server.url + "m1.txt", UnityWebRequestMgr.DownloadRequestPriority.Table);
            // dropped is removed before its request is polled, so it must never add "dropped".
            mgr.RemoveDownload(server.url + "m2.txt", dropped);
            Assert.True(TestHost.Wait(() => got.Count == 2));
            // The extra frames give any late or repeated callback a chance to run before the list
            // is checked.
            TestHost.Frames(3);
            Assert.Equal(new[] { "1:file a", "2:file a" }, got.OrderBy(s => s));
            // Two callbacks for the same URL share one request, so the server sees m1 only once.
            Assert.Equal(1, server.hits["m1.txt"]);

            // The last callback may unregister itself through RemoveDownload while it is polled.
            UnityWebRequestMgr.DownloadEventCallBack self = null;
            self = (req, op, done) => { if (req.isDone) { got.Add("self"); mgr.RemoveDownload(server.url + "m2.txt", self); } };
            var errors = TestHost.Errors(() =>
            {
                mgr.Download(server.url + "m2.txt", self, UnityWebRequestMgr.DownloadRequestPriority.Res);
                Assert.True(TestHost.Wait(() => got.Contains("self")));
                TestHost.Frames(2);
            });
            // A callback that removes itself while being polled must not make the manager log
            // errors.
            Assert.Empty(errors);
        }
    }

    [Fact]
    public void Zips_unpack_one_file_many_files_or_a_string_and_refuse_escaping_entries()
    {
        var dir = TestHost.Root + "/zips/";
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(dir + "one.zip", Zip("one.txt", C));
        Assert.True(LRZip.UnZipSingleFile(dir + "one.zip", dir + "one.txt", out var error, Md5(C), true));
        Assert.Equal(C, File.ReadAllBytes(dir + "one.txt"));
        // The output path differs from the one above, so a rejected extraction cannot be confused
        // with the earlier good file.
        Assert.False(LRZip.UnZipSingleFile(dir + "one.zip", dir + "bad.txt", out error, Md5(A), true));
        Assert.Contains("md5", error);

        using (var ms = new MemoryStream())
        {
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                using (var w = new StreamWriter(zip.CreateEntry("a.txt").Open())) w.Write("a");
                using (var w = new StreamWriter(zip.CreateEntry("sub/b.txt").Open())) w.Write("b");
            }
            File.WriteAllBytes(dir + "many.zip", ms.ToArray());
        }
        Assert.True(LRZip.UnZipMultFile(dir + "many.zip", dir + "out/"));
        Assert.Equal("b", File.ReadAllText(dir + "out/sub/b.txt"));
        // "out/../evil.txt" resolves to dir + "evil.txt", the path checked two lines below.
        File.WriteAllBytes(dir + "evil.zip", Zip("../evil.txt", A));
        Assert.False(LRZip.UnZipMultFile(dir + "evil.zip", dir + "out/"));
        Assert.False(File.Exists(dir + "evil.txt"));

        // The zipped bytes are passed in memory; no file is involved.
        Assert.True(LRZip.UnZipDataToString(Zip("s.txt", Encoding.UTF8.GetBytes("zipped text")), out var str, out error));
        Assert.Equal("zipped text", str);
        // Written to a stream that cannot seek, the entry's sizes follow its data.
        using (var ms = new MemoryStream())
        {
            using (var zip = new ZipArchive(new WriteOnly(ms), ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry("d.txt").Open())) w.Write("described");
            Assert.True(LRZip.UnZipDataToString(ms.ToArray(), out str, out error), error);
        }
        Assert.Equal("described", str);
    }

    /// <summary>
    /// Allows only Write and Flush, so ZipArchive must treat its output as unseekable.
    /// Stream.Dispose is not overridden to close m_Inner, so disposing the archive leaves ms
    /// readable.
    /// </summary>
    sealed class WriteOnly : Stream
    {
        readonly Stream m_Inner;
        public WriteOnly(Stream inner) { m_Inner = inner; }
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() => m_Inner.Flush();
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => m_Inner.Write(buffer, offset, count);
    }

    [Fact]
    public void Update_log_and_file_list_are_posted_to_the_server()
    {
        // The external list holds dl_up.txt, so the uploaded file list has a name to check for.
        StartWithLists("", Line("dl_up.txt", 1, A, "dl_up.txt"), "");
        using (var server = new TestServer())
        {
            var log = TLogicModule<UpdateLogModule>.S;
            log.PushLog("first line");
            log.Flush();
            // No frames run between these calls and the checks, so the test expects both posts to
            // reach the server before the calls return, in call order.
            log.UploadLog(server.url + "log", "dev");
            Lists.UploadFileList(server.url + "list", "dev");
            var posts = server.posts.ToArray();
            Assert.Equal(2, posts.Length);
            // Each upload's file name is prefixed by the second argument, here "dev".
            Assert.Contains("dev_UpdateLog.txt", posts[0]);
            Assert.Contains("first line", posts[0]);
            Assert.Contains("dev_ExtFileList.txt", posts[1]);
            Assert.Contains("dl_up.txt", posts[1]);
        }
    }
}
