// The cash shop's purchase runs the game inside the test process, so that test code alone makes the store stand-in pay
// (SmartIAP.TestPaysPurchases). Engine and game state are static: it runs in the "Engine" collection, one at a time.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CashShopTests
{
    [Fact]
    public void PaidPurchaseCreditsAndSavesTheItemFailedOneCreditsNothingAndShowsThePopup()
    {
        HostRun first = HostRun.Start("wait 10\n"); // a new player's save, then marked past the first race
        string saved = Path.Combine(EngineCollection.SaveDir, "player.xml");
        foreach (string file in Directory.GetFiles(first.SaveDir))
            File.Copy(file, Path.Combine(EngineCollection.SaveDir, Path.GetFileName(file)), true);
        File.WriteAllText(saved, File.ReadAllText(saved).Replace("<IsFirstRaceCompleted>false<", "<IsFirstRaceCompleted>true<"));
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The shop's internet check gets an answer through this process's proxy setting (an env var would reach the
        // hosts other tests start meanwhile).
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + AnswerEveryRequest());
        Scenes.RegisterAll();
        HostRuntime.Start("SplashScreen");
        Run("wait 10", "click m_buyMoneyButton", "wait 5");
        StoreItem item = Show.Find("m_storeItemsGrid/m_storeItemControlPrefab").GetComponent<StoreItemControl>().StoreItem;
        float money = Player.Instance.Money;
        float diamonds = Player.Instance.Diamonds;

        SmartIAP.TestPaysPurchases = true;
        // The shop first checks the internet by a real request: real time passes while frames run.
        Run("click m_storeItemsGrid/m_storeItemControlPrefab/m_buyButton", "sleep 1");
        Assert.Equal(money + item.CoinsCount, Player.Instance.Money);
        Assert.Equal(diamonds + item.PremiumCount, Player.Instance.Diamonds);
        Assert.Contains("<Money>" + (money + item.CoinsCount) + "<", File.ReadAllText(saved));
        Assert.Contains("<Diamonds>" + (diamonds + item.PremiumCount) + "<", File.ReadAllText(saved));

        SmartIAP.TestPaysPurchases = false;
        Run("click Confirm", "click m_storeItemsGrid/m_storeItemControlPrefab/m_buyButton", "sleep 3");
        Assert.Equal(money + item.CoinsCount, Player.Instance.Money);
        Assert.Equal(diamonds + item.PremiumCount, Player.Instance.Diamonds);
        Assert.Equal("PURCHASE FAILED", Show.Find("YesNoPopup(Clone)/Interface/Title").GetComponent<UILabel>().text);
    }

    private static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Program.Execute(line);
    }

    /// <summary>A local server answering every request with 200; returns its port.</summary>
    private static int AnswerEveryRequest()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    stream.Read(new byte[4096], 0, 4096);
                    byte[] answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
                    stream.Write(answer, 0, answer.Length);
                }
            }
        });
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}
