using System.Reactive.Disposables;
using DeepL.Rpc;
using DeepL.Rpc.Channel;
using Example;

// 1. The stand-in of the remote service.
using var standIn = new StandInService();

// 2. The gRPC side, joined as the app joins it, for a logged-in user.
var app = new CallerSide(new User(true, "session-token-1"));
var compositeDisposable = new CompositeDisposable();
var grpcLogger = new GrpcToSerilogLogger(app, app, app);
var proxyInitializer = new GrpcProxyInitializer(new ProxySettings(null), app, app);
var metadataProvider = new MetadataProvider(app, app, app, app, app, compositeDisposable);
var grpcClient = new StandInGrpcClient(new Url($"http://127.0.0.1:{standIn.GrpcPort}/", "grpc.translator.example"), app,
    new Lazy<IMetadataProvider>(() => metadataProvider), new ChannelFactory(), proxyInitializer, grpcLogger, app);

// 3. The HTTP side, through a proxy that is the stand-in.
var store = new HttpClientBuilderStore(configuration => new HttpClientBuild(configuration, app,
    new ProxySettings($"127.0.0.1:{standIn.HttpPort}"), new SessionCookieFactory(app, app), app, app, app));
var build = new HttpClientBuilder(store).Create();

async Task CallBothAsync(string title)
{
    Console.WriteLine($"== {title}");
    Console.WriteLine("gRPC reply:");
    Console.WriteLine(await grpcClient.EchoAsync("hello"));
    Console.WriteLine("HTTP request the stand-in received:");
    Console.WriteLine(await build.CurrentHttpClient.GetStringAsync("http://www.translator.example/"));
}

await CallBothAsync("Logged in");

// 4. A user who is not logged in: no session-id, no cookie.
app.SwitchTo(new User(false, null));
await CallBothAsync("Not logged in");

// 5. Dispose what was created.
grpcClient.Dispose();
((HttpClientBuild)build).Dispose();
proxyInitializer.Dispose();
grpcLogger.Dispose();
compositeDisposable.Dispose();
