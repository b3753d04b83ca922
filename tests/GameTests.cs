/*
 * Plays the game scene through text commands and checks the one-line state string that Scene.State
 * returns after each batch. Values are read as substrings, or as float lists through Numbers. Play
 * opens a round, the first input starts it, "touch" and "hit" bring the player into contact with a
 * named object, and "wait" advances time. Some tests also read saved PlayerPrefs, the ad server's
 * records, or objects in the scene.
 */
using System.IO;
using System.Linq;
using ELBERA.ADV;
using UnityEngine;
using Xunit;

public class GameTests : SceneTests
{
    const string Play = "send GameManager playClicked";

    [Fact]
    public void The_scene_starts_on_the_menu_with_the_saved_hi_score()
    {
        // The hi score reads 0000 because the base constructor deletes the saved prefs file.
        string state = Do("wait 1");
        Assert.StartsWith("state=menu panel=menu ", state);
        Assert.Contains(" menuHi=\"最高分: 0000\" ", state);
        Assert.Contains(" player=0.00,0.00 ", state);
    }

    [Fact]
    public void Play_resets_the_round_and_spawns_rows_until_4_blocks()
    {
        // A first round is played and abandoned, so the second Play has to reset score, ring,
        // player and camera.
        Do(Play, "key S", "wait 1", "touch Gem", "key Escape");
        string state = Do(Play, "wait 1");
        Assert.StartsWith("state=game panel=game score=\"得分: 0000\" ", state);
        Assert.Contains(" miniTut=on playAgain=off ring=1.00 player=0.00,-10.00 camera=0.00,0.00 music=game ", state);
        Assert.Contains(" blocks=12 ", state);
        Assert.Equal(45, scene.player.transform.rotation.eulerAngles.z, 2);
    }

    [Fact]
    public void The_first_input_starts_the_round_and_each_input_jumps()
    {
        // "key A" jumps to the left. "click 700" then jumps to the right and higher, and the ring
        // dropping below 1 shows that the timer has started.
        string state = Do(Play, "key A", "wait 0.2");
        Assert.Contains(" miniTut=off ", state);
        Assert.Contains(" sound=jump ", state);
        Assert.True(Numbers(state, "ring")[0] < 1);
        float[] left = Numbers(state, "player");
        Assert.True(left[0] < 0 && left[1] > -10);
        float[] right = Numbers(Do("click 700", "wait 0.2"), "player");
        Assert.True(right[0] > left[0] && right[1] > left[1]);
    }

    [Fact]
    public void A_gem_scores_gives_time_back_and_sparks()
    {
        // A gem takes one gem from the count, refills the ring and saves the new hi score at once.
        string before = Do(Play, "key S", "wait 1");
        string state = Do("touch Gem");
        Assert.Contains(" score=\"得分: 0001\" ", state);
        Assert.Contains(" ring=1.00 ", state);
        Assert.Contains(" sound=gem ", state);
        Assert.Contains(" sparks=1", state);
        Assert.Equal(Numbers(before, "gems")[0] - 1, Numbers(state, "gems")[0]);
        Assert.Equal(1, PlayerPrefs.GetInt("HiScore"));
    }

    [Theory]
    [InlineData("touch Block")]
    [InlineData("hit Block")]
    public void A_block_ends_the_round(string crash)
    {
        // A trigger and a collision with a Block end the round the same way. menuHi still shows
        // the old hi score, while overHi shows the new one.
        string state = Do(Play, "key S", "touch Gem", crash);
        Assert.StartsWith("state=gameOver panel=gameOver score=\"得分: 0001\" menuHi=\"最高分: 0000\" over=\"得分: 0001\" overHi=\"最高分: 0001\" ", state);
        Assert.Contains(" playAgain=off ", state);
        Assert.Contains(" music=gameOver sound=shatter ", state);
        Assert.Contains(" sparks=2", state);
        // Play-again appears within 1.1 s. After 21 s more the state is unchanged and the ring is
        // frozen.
        state = Do("wait 1.1");
        Assert.Contains(" playAgain=on ", state);
        string later = Do("wait 21");
        Assert.StartsWith("state=gameOver panel=gameOver ", later);
        Assert.Contains(" playAgain=on ", later);
        Assert.Equal(Numbers(state, "ring"), Numbers(later, "ring"));
    }

    [Fact]
    public void The_ring_drains_over_20_seconds_then_ends_the_round()
    {
        // After 5 s the ring reads 0.5, and 5.1 s later the round is over.
        string state = Do(Play, "key S", "wait 5");
        Assert.Equal(0.5f, Numbers(state, "ring")[0], 1);
        Assert.StartsWith("state=game ", state);
        Assert.StartsWith("state=gameOver panel=gameOver ", Do("wait 5.1"));
    }

    [Fact]
    public void Space_switches_the_speed_between_0_and_2()
    {
        // Space sets speed to 0, which stops the ring for a whole second; a second Space sets it
        // to 2.
        string paused = Do(Play, "key S", "key Space", "wait 1");
        Assert.Contains(" speed=0.00 ", paused);
        Assert.Equal(Numbers(paused, "ring"), Numbers(Do("wait 1"), "ring"));
        Assert.Contains(" speed=2.00 ", Do("key Space"));
    }

    [Theory]
    [InlineData("key S")]
    [InlineData("touch Block")]
    public void Escape_returns_to_the_menu(string play)
    {
        // Escape works from a running round and from game over alike. The menu then stays put for
        // 21 s, so no timer ends a round from the menu.
        string state = Do(Play, play, "key Escape");
        Assert.StartsWith("state=menu panel=menu ", state);
        Assert.Contains(" music=menu ", state);
        state = Do("wait 21");
        Assert.StartsWith("state=menu panel=menu ", state);
        Assert.Contains(" music=menu ", state);
    }

    [Fact]
    public void The_rules_step_through_five_pages()
    {
        // On page 1, back reads 主页 and leads to the menu. Later pages go back one page, and next
        // on page 5 reads 主页 and returns to the menu.
        string state = Do("send GameManager rulesClicked");
        Assert.Contains(" panel=rules ", state);
        Assert.Contains(" tut=1 back=\"主页\" next=\"继续\" ", state);
        Assert.Contains(" music=rules ", state);
        Assert.StartsWith("state=menu panel=menu ", Do("send GameManager rulesBackClicked"));
        Do("send GameManager rulesClicked");
        state = Do("send GameManager rulesNextClicked");
        Assert.Contains(" tut=2 back=\"返回\" next=\"继续\" ", state);
        Assert.Contains(" sound=gem ", state);
        Assert.Contains(" tut=1 ", Do("send GameManager rulesBackClicked"));
        state = Do(Enumerable.Repeat("send GameManager rulesNextClicked", 4).ToArray());
        Assert.Contains(" tut=5 back=\"返回\" next=\"主页\" ", state);
        Assert.StartsWith("state=menu panel=menu ", Do("send GameManager rulesNextClicked"));
    }

    [Fact]
    public void Exit_quits()
    {
        Do("send GameManager exitClicked");
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void The_camera_follows_up_never_down_and_a_shake_decays()
    {
        // Three jumps raise the camera. After a second of falling, the player is below the
        // camera's top, which the camera keeps.
        float top = Numbers(Do(Play, "key S", "wait 0.2", "key S", "wait 0.2", "key S", "wait 2"), "camera")[1];
        Assert.True(top > 0);
        string fallen = Do("wait 1");
        Assert.True(Numbers(fallen, "player")[1] < top);
        Assert.Equal(top, Numbers(fallen, "camera")[1]);

        Do("key Escape", Play);
        Vector3 origin = scene.cameraManager.transform.position;
        // A block hit shakes the camera; after 1 s it is back within 0.05 of where it was.
        Do("touch Block");
        Assert.NotEqual(origin, scene.cameraManager.transform.position);
        Do("wait 1");
        Assert.True(Vector3.Magnitude(scene.cameraManager.transform.position - origin) < 0.05f);
    }

    [Fact]
    public void Every_20_seconds_the_colours_blend_to_new_palette_entries()
    {
        // Seeding before the reload makes the palette picks repeatable. The background keeps its
        // start colour at 9.9 s and has blended to one of two entries by 11.4 s.
        UnityEngine.Random.InitState(2);
        scene = Scene.Load();
        Assert.Contains(" bg=0.10,0.10,0.20 ", Do("wait 9.9"));
        string state = Do("wait 1.5");
        Assert.DoesNotContain(" bg=0.10,0.10,0.20 ", state);
        Assert.Matches(" bg=(0.20,0.10,0.10|0.10,0.20,0.10) ", state);
    }

    [Fact]
    public void A_gem_turns_1_degree_a_frame()
    {
        // At 1 degree a frame, 10 degrees in 0.2 s means ten frames of 0.02 s each.
        float spin = Numbers(Do(Play, "wait 0.1"), "spin")[0];
        Assert.Equal(spin + 10, Numbers(Do("wait 0.2"), "spin")[0]);
    }

    [Fact]
    public void An_obstacle_hides_when_the_langolier_leaves_it()
    {
        float blocks = Numbers(Do(Play, "wait 0.1"), "blocks")[0];
        // "pass" makes the langolier leave one obstacle, so one block fewer is counted.
        Assert.Equal(blocks - 1, Numbers(Do("pass"), "blocks")[0]);
    }

    [Fact]
    public void The_light_follows_the_player_and_fans_out_from_every_collider()
    {
        Mesh mesh = scene.lightMesh.sharedMesh;
        // 19 vertices: a centre at index 0 and 18 rim points. The fan joins 0 to each pair of
        // neighbours, and i = 17 gives 0,18,1, which closes the ring.
        Assert.Equal(19, mesh.vertices.Length);
        Assert.Equal(Enumerable.Range(0, 18).SelectMany(i => new[] { 0, i + 1, i == 17 ? 1 : i + 2 }), mesh.triangles);

        string state = Do(Play, "key S", "wait 0.2", "key S", "wait 0.2");
        Vector3 light = scene.lightMesh.transform.position;
        Assert.Equal(new Vector3(scene.player.transform.position.x, scene.player.transform.position.y, 3), light);
        // The light sits at the player's x and y with z = 3, and the light value grows past the 19
        // it starts with.
        Assert.True(Numbers(state, "light")[0] > 19);
    }

    [Fact]
    public void The_hi_score_survives_a_restart()
    {
        Do(Play, "key S", "touch Gem");
        scene = Scene.Load();
        // The reloaded scene reads the hi score that the earlier round saved.
        Assert.Contains(" menuHi=\"最高分: 0001\" ", scene.State());
    }

    [Fact]
    public void Every_play_after_the_first_asks_for_a_reward_ad()
    {
        Do(Play, "key Escape");
        // The first Play asks for no reward ad; the second shows one 穿山甲 reward.
        Assert.Equal(0, Logged("ggtype=激励"));
        Do(Play, "wait 0.2");
        Assert.Single(Shows("穿山甲", "激励"));
    }

    [Fact]
    public void A_lost_obstacle_row_is_spawned_again_higher_up()
    {
        Do(Play, "wait 0.1");
        GameObject[] blocks = Blocks();
        Assert.Equal(4, blocks.Length);
        float top = blocks.Max(b => b.transform.position.y);
        // Hiding one block makes the game respawn a row, so after one frame there are 4 blocks
        // again and the top one is 30 higher than before.
        blocks[0].SetActive(false);
        Do("wait 0.02");
        GameObject[] after = Blocks();
        Assert.Equal(4, after.Length);
        Assert.Equal(top + 30, after.Max(b => b.transform.position.y));
    }

    /// <summary>
    /// Finds the spawned blocks by their clone name, through every Transform in the scene.
    /// </summary>
    static GameObject[] Blocks() => GameObject.FindObjectsOfType(typeof(Transform)).Select(t => ((Transform)t).gameObject)
        .Where(o => o.name == "Block(Clone)").ToArray();

    [Fact]
    public void The_timer_clamps_at_a_full_ring_and_the_hourglass_turns_after_2_seconds_of_sand()
    {
        // After 0.5 s of the round, both glass halves read 0.5. At 1.25 s they read 0 and 1 and
        // the third value, between 10 and 170, shows the glass turning; by 1.75 s it is back at 0
        // with the top half fuller again.
        float[] glass = Numbers(Do(Play, "key S", "wait 0.5"), "glass");
        Assert.Equal(0.5f, glass[0], 1);
        Assert.Equal(0.5f, glass[1], 1);
        glass = Numbers(Do("wait 0.75"), "glass");
        Assert.Equal(new[] { 0f, 1f }, glass.Take(2));
        Assert.InRange(glass[2], 10, 170);
        glass = Numbers(Do("wait 0.5"), "glass");
        Assert.Equal(0, glass[2]);
        Assert.True(glass[0] > glass[1]);

        // Adding 8 s to a full ring leaves it at full, so 5 s later it reads 0.5, just as it does
        // from a plain full ring.
        scene.timer.addTime(8);
        Assert.Equal(0.5f, Numbers(Do("wait 5"), "ring")[0], 1);
    }

    [Fact]
    public void A_ray_hits_the_nearest_point_of_a_segment_ahead_of_it()
    {
        dynLight light = scene.lightMesh.GetComponent<dynLight>();
        // The ray runs from (0,0) in direction (1,1) and meets the segment from (4,0) to (0,4) at
        // (2,2). That is 2 steps of the direction vector, so param is 2.
        dynLight.Line ray = new dynLight.Line(new Vector2(0, 0), new Vector2(1, 1));
        dynLight.intersect hit = light.getIntersection(ray, new dynLight.Line(new Vector2(4, 0), new Vector2(0, 4)));
        Assert.Equal(2, hit.x, 4);
        Assert.Equal(2, hit.y, 4);
        Assert.Equal(2, hit.param, 4);
        // NaN for a segment behind the ray, for a segment on the line x + y = 4 that stops short
        // of (2,2), and for a segment parallel to the ray.
        Assert.True(float.IsNaN(light.getIntersection(ray, new dynLight.Line(new Vector2(-4, 0), new Vector2(0, -4))).param));
        Assert.True(float.IsNaN(light.getIntersection(ray, new dynLight.Line(new Vector2(4, 0), new Vector2(3, 1))).param));
        Assert.True(float.IsNaN(light.getIntersection(ray, new dynLight.Line(new Vector2(1, 0), new Vector2(2, 1))).param));
    }
}
