namespace nspPlatform
{
    //ランキング
    //Ranking
    namespace nspRanking
    {
        /// <summary>
        /// スコア登録の要求. The ranking stand-in reads no field, so it has none.
        /// </summary>
        public struct stcRecordRequest
        {
        }

        /// <summary>
        /// ランキング取得の要求.
        /// </summary>
        public struct stcDonwloadRequest
        {
        }

        /// <summary>
        /// ランキングボードの情報.
        /// </summary>
        public struct stcBoardInfo
        {
        }

        /// <summary>
        /// スコアの情報.
        /// </summary>
        public struct stcScoreInfo
        {
        }
    }
}
