using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
    /// <summary>
    /// Waits just over 100 ms, loads all assets in one update, then swaps itself for the title
    /// page.
    /// </summary>
    public class LoadScreen:Screen
    {
        private bool loadDone = false;
        private int timer = 0;

        public LoadScreen()
        {

        }

        public override void Update(GameTime gameTime)
        {
            if (!loadDone)
            {
                timer += gameTime.ElapsedGameTime.Milliseconds;
            }
            if(timer>100&&!loadDone)//load anything that needs time
            {
                // Set first so loading runs exactly once.
                loadDone = true;
                Globals.Initialize(getContentManager);

                LoadModels("base\\data\\characters.txt");//load characters that might be used in the game
                LoadModels("base\\data\\props.txt");//load props that might be used in the game

                LoadSounds("base\\data\\sounds.txt");

                ExitScreen();
                Globals.screenManager.AddScreen(new TitlePage());
            }
            base.Update(gameTime);
        }

        private void LoadModels(string path)
        {
            EntryParser ep = new EntryParser();
            ListEntry[] entries = ep.GenerateEntries(path);
            for(int i=0;i<entries.Length;i++)
            {
                // Loading through the content manager caches each asset by path, so later loads of
                // that path reuse it.
                getContentManager.Load<Model>(entries[i].getModelPath);
            }
        }
        private void LoadSounds(string path)
        {
            EntryParser ep = new EntryParser();
            ListEntry[] entries = ep.GenerateEntries(path);
            for(int i=0;i<entries.Length;i++)
            {
                // Sound entries share the model path field.
                getContentManager.Load<SoundEffect>(entries[i].getModelPath);
            }
        }
        public override void Draw2D(GameTime gameTime)
        {

            base.Draw2D(gameTime);
        }
    }
}
