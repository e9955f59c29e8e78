/*
 * Lists input contexts, numbered from one, so default zero matches none.
 */
using UnityEngine;
using FireworksGame;

namespace FireworksGame.Input
{
    public enum InputContext
    {
        GamePlay = 1,
        GameMenu = 2,
        GameInventory = 3,
        GameToolMenu = 4
    }
}
