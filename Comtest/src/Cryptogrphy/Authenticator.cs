using System;

namespace ZALVAREN.Cryptogrphy
{
    /// <summary>
    /// PIN authentication at a device, by challenge and response: the device's authentication status
    /// (VVO3 index StatusIndex: [flags][wait time, 4 bytes, big-endian seconds][challenge, 28 bytes];
    /// flags bit 0 authentication available, bit 1 PIN as text, bit 2 display module PIN) is read,
    /// the user's PIN bytes come through SetPin, and the response (index ResponseIndex: a random
    /// number of 28 bytes and SHA-256(SHA-256(PIN bytes + random number) + challenge)) is written;
    /// the device's verdict is read at ResultIndex (0 success, 1 wrong PIN, 2 sequence error, 3 no
    /// authentication available). Each step is reported through OnResult. After a wrong PIN the
    /// status is read again, for the next challenge and the time to wait before the next attempt.
    /// </summary>
    public class Authenticator
    {
        public const int StatusIndex = 4000, ResponseIndex = 4001, ResultIndex = 4002;
        public const int RandomLength = 28;

        public enum States
        {
            ReadingStatus,
            WaitingForUserPinEntry,
            SendingResponse,
            ReadingResult,
            Finished
        }

        public enum AuthenticationResult
        {
            None,
            Success,
            Failed,
            NoAuthenticationAvailable,
            AuthenticationSequenceError,
            CommunicationError
        }

        public class ResultData
        {
            public States State;
            public AuthenticationResult Result;
            /// <summary>Seconds to wait before the PIN may be sent.</summary>
            public uint WaitTime;
            public bool bASCIIFormat;
            public bool bPlicscom;
            public string ErrorText = "";
        }

        /// <summary>
        /// One VVO3 transaction at the device: data written to index, or (data null) index read;
        /// done gets the answer (empty for a write), or null and the error text.
        /// </summary>
        public delegate void Transaction(int index, byte[] data, Action<byte[], string> done);

        public event Action<ResultData> OnResult;

        private readonly Transaction transaction;
        private ResultData status = new ResultData();
        private byte[] challenge;

        public Authenticator(Transaction transaction)
        {
            this.transaction = transaction;
        }

        /// <summary>Reads the device's authentication status and challenge.</summary>
        public void Start()
        {
            Report(States.ReadingStatus);
            transaction(StatusIndex, null, (answer, error) =>
            {
                if (answer == null || answer.Length < 5)
                {
                    Finish(AuthenticationResult.CommunicationError, answer == null ? error : "Authentication status too short");
                    return;
                }
                if ((answer[0] & 1) == 0)
                {
                    Finish(AuthenticationResult.NoAuthenticationAvailable, "");
                    return;
                }
                if (answer.Length < 5 + RandomLength)
                {
                    Finish(AuthenticationResult.CommunicationError, "Authentication status too short");
                    return;
                }
                status.bASCIIFormat = (answer[0] & 2) != 0;
                status.bPlicscom = (answer[0] & 4) != 0;
                status.WaitTime = (uint)((answer[1] << 24) | (answer[2] << 16) | (answer[3] << 8) | answer[4]);
                challenge = new byte[RandomLength];
                Array.Copy(answer, 5, challenge, 0, RandomLength);
                Report(States.WaitingForUserPinEntry);
            });
        }

        /// <summary>The user's PIN bytes: the response to the challenge read last is sent.</summary>
        public void SetPin(byte[] pin)
        {
            if (challenge == null)
            {
                Finish(AuthenticationResult.AuthenticationSequenceError, "");
                return;
            }
            byte[] random = CryptoTools.CreateRandomNumber(RandomLength);
            byte[] hash = CryptoTools.CreateSha256Hash(Concat(CryptoTools.CreateSha256Hash(Concat(pin, random)), challenge));
            challenge = null;
            Report(States.SendingResponse);
            transaction(ResponseIndex, Concat(random, hash), (written, error) =>
            {
                if (written == null)
                {
                    Finish(AuthenticationResult.CommunicationError, error);
                    return;
                }
                Report(States.ReadingResult);
                transaction(ResultIndex, null, (answer, resultError) =>
                {
                    if (answer == null || answer.Length < 1)
                    {
                        Finish(AuthenticationResult.CommunicationError, answer == null ? resultError : "Authentication result missing");
                        return;
                    }
                    switch (answer[0])
                    {
                        case 0: Finish(AuthenticationResult.Success, ""); break;
                        case 1:
                            Finish(AuthenticationResult.Failed, "");
                            Start();
                            break;
                        case 3: Finish(AuthenticationResult.NoAuthenticationAvailable, ""); break;
                        default: Finish(AuthenticationResult.AuthenticationSequenceError, ""); break;
                    }
                });
            });
        }

        private void Report(States state)
        {
            status.State = state;
            status.Result = AuthenticationResult.None;
            status.ErrorText = "";
            OnResult?.Invoke(status);
        }

        private void Finish(AuthenticationResult result, string errorText)
        {
            status.State = States.Finished;
            status.Result = result;
            status.ErrorText = errorText;
            OnResult?.Invoke(status);
        }

        private static byte[] Concat(byte[] first, byte[] second)
        {
            byte[] result = new byte[first.Length + second.Length];
            first.CopyTo(result, 0);
            second.CopyTo(result, first.Length);
            return result;
        }
    }
}
