using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The helpers other code calls: DGWWW requests, DGPicture downloads and cache, the scene cover.</summary>
public class HelperTests : GameTest
{
    /// <summary>A web server on a free 127.0.0.1 port: "/text" answers "hello", a POST gets its body back,
    /// "/missing" is a 404, "/never" is never answered, "/hold/..." waits for Release(); other paths get a 1x1 PNG.</summary>
    sealed class Server : IDisposable
    {
        static readonly byte[] s_png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
        readonly HttpListener m_listener = new HttpListener();
        /// <summary>
        /// Every "/hold/" answer awaits this task. TrySetResult lets both the test and Dispose call
        /// Release without the second call throwing.
        /// </summary>
        readonly TaskCompletionSource m_release = new TaskCompletionSource();
        public readonly string url;
        /// <summary>
        /// Incremented with Interlocked on the server's threads, and read by the test between
        /// frames.
        /// </summary>
        public int requests;

        public Server()
        {
            // Binding port 0 makes the system choose a free port. The probe is then stopped so
            // that HttpListener can take the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            m_listener.Prefixes.Add(url);
            m_listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                // Once Dispose closes the listener, GetContextAsync throws, and returning here
                // ends the accept loop.
                try { c = await m_listener.GetContextAsync(); } catch { return; }
                Interlocked.Increment(ref requests);
                // Each request gets its own task, so a held or unanswered request does not block
                // the ones after it.
                _ = Task.Run(() => Answer(c));
            }
        }

        async Task Answer(HttpListenerContext c)
        {
            string path = c.Request.Url.AbsolutePath;
            // Returning without closing the response leaves the client waiting until its own
            // timeout.
            if (path == "/never") return;
            if (path.StartsWith("/hold/")) await m_release.Task;
            byte[] body = s_png;
            if (path == "/text") body = Encoding.UTF8.GetBytes("hello");
            // A POST gets its own body echoed back whatever the path is. The form's fields arrive
            // URL-encoded, as in "a=1&b=x%20y".
            if (c.Request.HttpMethod == "POST") body = Encoding.UTF8.GetBytes(new StreamReader(c.Request.InputStream).ReadToEnd());
            // A 404 still carries the PNG body, so the client has to rely on the status code to
            // answer null.
            if (path == "/missing") c.Response.StatusCode = 404;
            try { await c.Response.OutputStream.WriteAsync(body); c.Response.Close(); } catch { }
        }

        public void Release() => m_release.TrySetResult();

        public void Dispose()
        {
            Release();
            // Held answers are released before the listener closes so that their tasks can finish.
            m_listener.Close();
        }
    }

    [Theory]
    [InlineData("text", false, true, "hello")]
    [InlineData("echo", true, true, "a=1&b=x%20y")]
    [InlineData("missing", false, true, null)]
    [InlineData("never", false, true, null)]
    [InlineData("text", false, false, null)]
    public void GetAndPostCallBackWithTheAnswerOrWithNull(string path, bool post, bool online, string expected)
    {
        using var server = new Server();
        if (!online)
            Engine.SetReachability(NetworkReachability.NotReachable);
        bool called = false;
        string text = null;
        float at = -1;
        Action<WWW> callback = www => { called = true; text = www?.text; at = Time.time; };
        if (post)
        {
            var form = new WWWForm();
            form.AddField("a", 1);
            form.AddField("b", "x y");
            DGWWW.Instance.POST(server.url + path, form, callback, 1f);
        }
        else
            DGWWW.Instance.GET(server.url + path, callback, 1f);
        // Offline, the callback runs before GET or POST returns. Online, it can only run during
        // later frames.
        Assert.Equal(!online, called); // offline: at once, before the call returns
        Assert.True(Engine.RunUntil(() => called, 500));
        Assert.Equal(expected, text);
        // The request was given a timeout of 1 second, so the null callback must come at 1 to 1.2
        // seconds of game time.
        if (path == "never")
            Assert.InRange(at, 1f, 1.2f); // the timeout ran out in game time
        AssertNoErrors();
    }

    [Fact]
    public void APictureIsDownloadedCachedAndNextTimeReadFromTheCache()
    {
        string url;
        Image image = Scenes.Make<Image>("Face", null);
        using (var server = new Server())
        {
            url = server.url + "face.png";
            bool done = false;
            image.gameObject.AddComponent<DGPicture>().SetPicture(ImageType.UIImage, url + "?v=2", () => done = true);
            Assert.True(Engine.RunUntil(() => done, 100));
            Assert.Equal(1, server.requests);

            // Another folder's face.png is another picture: it is downloaded, not read from that cache.
            done = false;
            // This path has the same file name under another folder, and it must reach the server
            // as a second request.
            Scenes.Make<Image>("Friend", null).gameObject.AddComponent<DGPicture>().SetPicture(ImageType.UIImage, server.url + "friend/face.png", () => done = true);
            Assert.True(Engine.RunUntil(() => done, 100));
            Assert.Equal(2, server.requests);
        }
        Assert.Equal(1, image.sprite.texture.width);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "127.0.0.1_face.png")));

        // With the server gone, an inactive picture waits for its OnEnable, then reads the cached file.
        SpriteRenderer sprite = Scenes.Make<SpriteRenderer>("Face2D", null);
        sprite.gameObject.SetActive(false);
        // The server is closed by now, so only the cached file can supply this picture. Nothing is
        // read while the object is inactive.
        sprite.gameObject.AddComponent<DGPicture>().SetPicture(ImageType.Sprite2D, url);
        Engine.Frames(3);
        Assert.Null(sprite.sprite);
        sprite.gameObject.SetActive(true);
        Engine.Frames(3);
        Assert.Equal(1, sprite.sprite.texture.width);
        AssertNoErrors();
    }

    [Fact]
    public void AtMostEightPicturesLoadAtOnceAndTheRestFollow()
    {
        using var server = new Server();
        int done = 0;
        var pictures = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            pictures[i] = Scenes.Make<Image>("Face" + i, null).gameObject;
            pictures[i].AddComponent<DGPicture>().SetPicture(ImageType.UIImage, server.url + "hold/" + i + ".png", () => done++);
        }
        Engine.RunSeconds(0.5f);
        // Ten pictures wait on held answers, but only eight requests reach the server.
        Assert.Equal(8, server.requests);
        // Deactivating a picture that is still loading frees its slot, so the ninth request
        // starts.
        pictures[0].SetActive(false); // a picture hidden while loading gives its place up
        Engine.RunSeconds(0.5f);
        Assert.Equal(9, server.requests);
        server.Release();
        // The hidden picture never calls back, so nine callbacks are expected. The tenth request
        // starts once the released answers free a slot.
        Assert.True(Engine.RunUntil(() => done == 9, 500));
        Assert.Equal(10, server.requests);
        Assert.Null(pictures[0].GetComponent<Image>().sprite);
        AssertNoErrors();
    }

    [Fact]
    public void TheSceneCoverOpensAtStartAndCallsBackOnceClosed()
    {
        var panel = Scenes.Make<LoadScenePanel>("LoadScenePanel", null);
        panel.m_golfBallImg = Scenes.Make<RawImage>("Ball", panel.transform);
        panel.m_sceneChangeImg = Scenes.Make<Image>("Cover", panel.transform);
        panel.m_loadingTextMask = Scenes.Make<Text>("Loading", panel.transform);
        // The cover shown at start closes by itself within 1.6 seconds and deactivates the panel.
        Engine.RunSeconds(1.6f);
        Assert.False(panel.gameObject.activeSelf);

        bool covered = false;
        // HideScene reactivates the panel at once. Its callback must come between 1.7 and 1.9
        // seconds, once the cover is fully shown.
        panel.HideScene(() => covered = true);
        Assert.True(panel.gameObject.activeSelf);
        Engine.RunSeconds(1.7f);
        Assert.False(covered); // not before the cover is fully shown
        Engine.RunSeconds(0.2f);
        Assert.True(covered);
        Assert.Equal(Vector3.one, panel.m_sceneChangeImg.transform.localScale);
        AssertNoErrors();
    }

    [Fact]
    public void SwitchesCallBackWhenTheirAnimationEnds()
    {
        var stage = Scenes.Make<StageSwitch>("StageSwitch", null);
        stage.gameObject.AddComponent<Animation>().AddClip(new AnimationClip(), "StageSwitch");
        var infinite = Scenes.Make<InfiniteSwitch>("InfiniteSwitch", null);
        infinite.gameObject.AddComponent<Animation>().AddClip(new AnimationClip(), "InfiniteSwitch");
        // Only StageSwitch is given a clip length, 0.5 s. InfiniteSwitch is expected to call back
        // at about one second.
        Engine.SetAnimationLength("StageSwitch", 0.5f);
        float stageEnd = -1, infiniteEnd = -1;
        stage.OnPlayAnimation("StageSwitch", () => stageEnd = Time.time);
        infinite.OnPlayAnimation("InfiniteSwitch", () => infiniteEnd = Time.time);
        Engine.RunSeconds(1.5f);
        Assert.InRange(stageEnd, 0.5f, 0.55f);
        Assert.InRange(infiniteEnd, 1f, 1.05f);
        AssertNoErrors();
    }

    [Fact]
    public void APopupIsMadeUnderItsParentAndClosedSafely()
    {
        var parent = Scenes.Make<RectTransform>("Canvas", null);
        parent.position = new Vector3(1, 2, 3);
        var prefab = new GameObject("PopPause");
        prefab.AddComponent<DGPopup>();
        prefab.transform.localScale = Vector3.one * 3;
        // Create puts the popup under the parent with scale one and local position zero. With
        // true, it also has an AspectRatioFitter in EnvelopeParent mode.
        DGPopup popup = DGPopup.Create<DGPopup>(prefab, parent, true);
        Assert.Same(parent, popup.transform.parent);
        Assert.Equal(Vector3.one, popup.transform.localScale);
        Assert.Equal(Vector3.zero, popup.transform.localPosition);
        Assert.Equal(AspectRatioFitter.AspectMode.EnvelopeParent, popup.GetComponent<AspectRatioFitter>().aspectMode);
        // The prefab has no Text component, and Create returns null for it.
        Assert.Null(DGPopup.Create<Text>(prefab, parent, false));

        DGPopup.ClosePopupSafety(popup);
        Assert.False(popup.gameObject.activeSelf);
        Engine.Frame();
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null, checking
        // only the reference, would miss.
        Assert.True(popup == null);
        // Closing a popup that is already destroyed must not throw.
        DGPopup.ClosePopupSafety(popup);
        AssertNoErrors();
    }
}
