/*
 * Declares the platform-specific hooks the Play Games client needs: building platform and token
 * clients, fetching player stats through a native API client pointer with a status callback, and
 * placing popups by Gravity.
 */
using GooglePlayGames.BasicApi;
using System;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
        TokenClient CreateTokenClient(bool reset);
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
